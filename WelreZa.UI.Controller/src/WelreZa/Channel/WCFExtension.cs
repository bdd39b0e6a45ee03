/*
 * Helpers that run a call against a WCF client proxy. The Action overload adds no handling, so its
 * exceptions reach the caller. The Func overload catches every exception and shuts the proxy down
 * instead of rethrowing.
 */
using System;
using System.ServiceModel;

namespace WelreZa.Channel
{
    public static class WCFExtension
    {
        public static void Invoke<TContract>(TContract proxy, Action<TContract> action)
        {
            action(proxy);
        }

        public static TReturn Invoke<TContract, TReturn>(TContract proxy, Func<TContract, TReturn> func)
        {
            // Stays the default when the call throws, for example 0 for an int or null for a
            // reference type, and that is what the caller receives.
            var retValue = default(TReturn);

            try
            {
                retValue = func(proxy);
            }
            catch (CommunicationException)
            {
                // Communication and timeout failures Abort the proxy, while any other exception
                // takes the Close path below. A proxy that isn't an ICommunicationObject is left
                // untouched.
                var communicationObject = proxy as ICommunicationObject;
                if (communicationObject != null)
                    communicationObject.Abort();
            }
            catch (TimeoutException)
            {
                var communicationObject = proxy as ICommunicationObject;
                if (communicationObject != null)
                    communicationObject.Abort();
            }
            catch (Exception)
            {
                var communicationObject = proxy as ICommunicationObject;
                if (communicationObject != null)
                    communicationObject.Close();
            }

            return retValue;
        }
    }
}
