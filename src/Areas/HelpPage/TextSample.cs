namespace webapiControl.Areas.HelpPage
{
    /// <summary>
    /// A fixed text shown on the help pages as the sample of a media type.
    /// </summary>
    public class TextSample
    {
        public TextSample(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
