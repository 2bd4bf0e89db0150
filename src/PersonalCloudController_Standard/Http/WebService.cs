using System;

namespace PersonalCloudController_Standard.Http
{
    public class WebService
    {
        public void StopWebServer()
        {
            throw new NotImplementedException();
        }
    }
}
