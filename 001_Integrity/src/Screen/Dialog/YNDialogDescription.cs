/*
 * Carries the text for a yes/no dialog: the question, the labels for yes, no and select, and a
 * draw order whose default is 1000000.
 */
namespace Integrity.Screen.Dialog
{
    public class YNDialogDescription : DialogBoxDescription
    {
        public string OkString = "Select";
        public string YesString = "Yes";
        public string NoString = "No";
        public int DrawOrder = 1000000;
        public string Question;

        public override void Copy(GameScreenDescription gsd)
        {
            base.Copy(gsd);
            // The cast throws unless the source is a YNDialogDescription. The base fields are
            // copied first.
            YNDialogDescription ynd =  (YNDialogDescription)gsd;
            Question = ynd.Question;
            YesString = ynd.YesString;
            NoString = ynd.NoString;
            OkString = ynd.OkString;
            DrawOrder = ynd.DrawOrder;
        }



    }
}
