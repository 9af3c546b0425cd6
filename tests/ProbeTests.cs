using Xunit;
namespace VMS.Tests {
public class ProbeTests {
  [Fact] public void Starts() {
    Assert.Equal("Virtual Music Stand - Evaluation", Ui.Run(() => Ui.Main.Text));
    var t = Ui.Start(() => System.Windows.Forms.MessageBox.Show("hello there", "T", System.Windows.Forms.MessageBoxButtons.YesNo));
    Assert.Equal("hello there", Ui.Answer("Yes"));
    Ui.Wait(t);
  }
}}
