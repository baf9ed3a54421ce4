/*
 * Holds the base url that request paths are appended to and a separate service-time url, both set
 * and read through plain accessors; Destroy resets only the base url to empty, leaving the
 * service-time url as it was.
 */
namespace UtilityModule
{
    class WebUrlUtility : UtilityModule, IWebUrlUtility, IInternalWebUrlUtility
    {
        private string m_WebUrl;
        private string m_ServiceTimeUrl;

        internal override void Start()
        {

        }
        public override void Destroy()
        {
            m_WebUrl = string.Empty;
        }
        public string GetWebUrl()
        {
            return m_WebUrl;
        }
        public void SetWebUrl(string webUrl)
        {
            m_WebUrl = webUrl;
        }
        public void SetServiceTimeUrl(string serviceTimeUrl)
        {
            m_ServiceTimeUrl = serviceTimeUrl;
        }
        public string GetServiceTimeUrl()
        {
            return m_ServiceTimeUrl;
        }
    }
}
