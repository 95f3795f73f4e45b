namespace App.Connections
{
    public class WebPage : TodoRepository
    {
        public WebPage()
        {
        }
    }
}
