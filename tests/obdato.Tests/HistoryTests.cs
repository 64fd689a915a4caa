/*
 * Checks CodeHistory against files in a fresh folder. Of 21 log lines the list shows 20, newest
 * first, and a focused entry can be collected and then deleted. The collection view shows the
 * collected entry ahead of two more, and delete-all empties both the list and the collection file.
 * A second test checks that delete with nothing focused changes neither file.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static obdato.Tests.Ui;

namespace obdato.Tests
{
    public class HistoryTests
    {
        [Fact]
        public void LogListsTwentyNewestWhoseLinesAreCollectedAndDeleted()
        {
            InNewFolder(() =>
            {
                // Lines carry numbers ending 1 to 21, and the last line written, ending 21, is
                // expected at the top.
                File.WriteAllLines(GetFilePath.CODELOG_FILE_NAME, Enumerable.Range(1, 21).Select(i => "4SM:" + (13800000000 + i) + ";TXT:第" + i + "条;"));
                CodeHistory history = new CodeHistory("");
                ListView list = (ListView)Field(history, "pan_CODELOG");

                Call(history, "GetCodeLog");
                Assert.Equal(20, list.Items.Count);
                Assert.Equal("短信_13800000021", list.Items[0].Text);

                // Setting Focused and then raising SelectedIndexChanged picks the item that the
                // collect and delete menus act on.
                list.Items[0].Focused = true;
                Call(history, "pan_CODELOG_SelectedIndexChanged", null, EventArgs.Empty);
                Closing(() => Call(history, "menuCOLLECTION_Click", null, EventArgs.Empty));
                Closing(() => Call(history, "menuDELETE_Click", null, EventArgs.Empty));
                Assert.Equal("短信_13800000020", list.Items[0].Text);
                // 19 lines remain in the file, one fewer than the 20 listed before the delete.
                Assert.Equal(19, File.ReadAllLines(GetFilePath.CODELOG_FILE_NAME).Length);

                Call(history, "btn_COLLECTION_Click", null, EventArgs.Empty);
                // The collection view lists the entry just collected ahead of 移动梦网 and 示例.
                Assert.Equal(new[] { "短信_13800000021", "移动梦网", "示例" }, list.Items.Cast<ListViewItem>().Select(item => item.Text));
                Closing(() => Call(history, "menuDELETEALL_Click", null, EventArgs.Empty));
                Assert.Empty(list.Items);
                // Delete-all leaves the collection file in place but empty.
                Assert.Equal("", File.ReadAllText(GetFilePath.COLLECTION_FILE_NAME));
            });
        }

        [Fact]
        public void DeleteWithNoFocusedItemKeepsLogAndCollection()
        {
            InNewFolder(() =>
            {
                File.WriteAllLines(GetFilePath.CODELOG_FILE_NAME, new[] { "4SM:13800000001;TXT:一;", "4SM:13800000002;TXT:二;" });
                File.WriteAllLines(GetFilePath.COLLECTION_FILE_NAME, new[] { "U示例:http://wap.vendor.example;" });
                CodeHistory history = new CodeHistory("");

                Call(history, "GetCodeLog");
                // No item is focused in either view, so both deletes must leave both files as
                // written.
                Call(history, "pan_CODELOG_SelectedIndexChanged", null, EventArgs.Empty);
                Closing(() => Call(history, "menuDELETE_Click", null, EventArgs.Empty));
                Call(history, "btn_COLLECTION_Click", null, EventArgs.Empty);
                Call(history, "pan_CODELOG_SelectedIndexChanged", null, EventArgs.Empty);
                Closing(() => Call(history, "menuDELETE_Click", null, EventArgs.Empty));

                Assert.Equal(2, File.ReadAllLines(GetFilePath.CODELOG_FILE_NAME).Length);
                Assert.Single(File.ReadAllLines(GetFilePath.COLLECTION_FILE_NAME));
            });
        }
    }
}
