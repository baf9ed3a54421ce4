/*
 * Writes a tab-separated UIView table into the asset store through the utility layer, loads it
 * through GameEntry.DataTable, and waits frames until both rows are present before checking how
 * each column was parsed.
 */
using melnera;
using Xunit;

namespace Melnera.Tests
{
    public class DataTableTests
    {
        private readonly UtilityLayer m_Layer = UtilityLayer.Instance;

        [Fact]
        public void LoadDataTableParsesUIViewRowsSkippingComments()
        {
            // The header row begins with # and each data row with an empty first column; flag
            // columns hold 0 or 1, and -1 checks that a negative MusicId is kept.
            m_Layer.WriteAsset(AssetUtility.GetDataTableAsset("UIView"),
                "#\tId\tPackageName\tViewName\tIsWindow\tGroupName\tIsLocked\tAutoRemovePackage\tMusicId\n" +
                "\t4\tLoginPackage\tLogin\t0\tView\t1\t0\t2\n" +
                "\t7\tCommonPackage\tPrompt\t1\tWindow\t0\t1\t-1\n");

            GameEntry.DataTable.LoadDataTable("UIView", null);

            Assert.True(UtilityLayer.FramesUntil(() => GameEntry.DataTable.HasDataTable<DRUIView>() && GameEntry.DataTable.GetDataTable<DRUIView>().Count == 2));
            DRUIView login = GameEntry.DataTable.GetDataTable<DRUIView>().GetDataRow(4);
            Assert.Equal("LoginPackage", login.PackageName);
            Assert.Equal("Login", login.ViewName);
            Assert.False(login.IsWindow);
            Assert.Equal("View", login.GroupName);
            Assert.True(login.IsLocked);
            Assert.Equal(2, login.MusicId);
            DRUIView prompt = GameEntry.DataTable.GetDataTable<DRUIView>().GetDataRow(7);
            Assert.True(prompt.IsWindow);
            Assert.True(prompt.AutoRemovePackage);
            Assert.Equal(-1, prompt.MusicId);
        }
    }
}
