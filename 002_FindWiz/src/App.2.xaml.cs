using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FindWiz
{
  public class Pick_Folders
  {
    public string Fname { get; set; }
    public bool Has_Kids { get; set; }
    public bool Has_Files { get; set; }
  }
  public class Bad_FILES
  {
    public string Fname { get; set; }
  }
  public class Hits_Sequence
  {
    public Int32 Row_Number { get; set; }
    public Int32 Hit_Number { get; set; }
    public Int32 Hit_Row_Start_Index { get; set; }
    public Int32 Hit_Row_End_Index { get; set; }
    public Int32 Hit_Row_Index { get; set; }
    public Int32 Hit_File_Index { get; set; }
    public Int32 Hit_Lenght { get; set; }
    public Int32 Row_Cumulative_Text_Start { get; set; }

    public bool This_Is_An_ADHOC_HIT { get; set; }

  }
  public class Folder_Levels
  {
    public Int32 level { get; set; }

    public Int32 current_index { get; set; }

    public bool folderORfile { get; set; }
    public string Fname { get; set; }
    public bool folderKids { get; set; }
    public Int32 Exploded_children_qty { get; set; }
    public Int32 Folder1stKid { get; set; }
    public Int32 FolderNextSibling { get; set; }
    public Int32 FolderParent { get; set; }

  }
  public class InAppBillingProduct_not
  {
    public string Name { get; set; }
    public string Description { get; set; }
    public string ProductId { get; set; }
    public string LocalizedPrice { get; set; }
    public string CurrencyCode { get; set; }
    public long MicrosPrice { get; set; }
  }
}
