namespace TelviRen.Objects
{
    /// <summary>
    /// One line of the flyout menu; Id routes the tap (see MenuPageController).
    /// </summary>
    public class MainPageMasterMenuItem
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
}
