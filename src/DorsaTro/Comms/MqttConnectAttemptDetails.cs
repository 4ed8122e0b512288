/*
 * Captures the outcome of one MQTT connect attempt as an error level, a broker response and a
 * message. It is built for success, from an explicit level and message, from the broker's connect
 * return code, or from a thrown exception. MQTTClient.Connect sends only Unknown through its
 * retry-or-fail path and reports any other failure once, so the exception constructor's
 * classification decides between retrying and giving up. UserFacingError turns the level and
 * response into a resource string for the user, and ToString gives the log line.
 */
using System;
using uPLibrary.Networking.M2Mqtt.Exceptions;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace DorsaTro.Comms
{
    public class MqttConnectAttemptDetails
    {
        public MqttConnectionErrorLevel ErrorLevel { get; private set; }
        public MqttConnectionResponse Response { get; private set; }
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// The default state means success: level None, an empty message and no response.
        /// </summary>
        public MqttConnectAttemptDetails()
        {
            ErrorLevel = MqttConnectionErrorLevel.None;
            ErrorMessage = string.Empty;
            Response = MqttConnectionResponse.None;
        }

        public MqttConnectAttemptDetails(MqttConnectionErrorLevel errorLevel, string errorMessage)
        {
            ErrorLevel = errorLevel;
            ErrorMessage = errorMessage;
            Response = MqttConnectionResponse.None;
        }

        public MqttConnectAttemptDetails(byte responseCode)
        {
            Response = (MqttConnectionResponse)responseCode;
            // A return code of 0 means accepted and gives level None. Any other code, for example
            // 4, gives ResponseError with Response holding that code cast to the enum.
            ErrorLevel = (byte)Response == 0 ? MqttConnectionErrorLevel.None : MqttConnectionErrorLevel.ResponseError;
            ErrorMessage = string.Empty;
        }

        public MqttConnectAttemptDetails(Exception ex)
        {
            // The inner exception's message is kept when present, but the type checks below look
            // only at the outer exception.
            if(ex.InnerException != null)
            {
                ErrorMessage = ex.InnerException.Message;
            }
            else
            {
                ErrorMessage = ex.Message;
            }
            
            // Starts as Unknown. Only M2Mqtt connection or communication exceptions, and a socket
            // error of HostNotFound, become BrokerConnectFail, so any other socket error stays
            // Unknown.
            ErrorLevel = MqttConnectionErrorLevel.Unknown;

            Response = MqttConnectionResponse.None;
            
            if (ex is MqttConnectionException || ex is MqttCommunicationException)
            {
                ErrorLevel = MqttConnectionErrorLevel.BrokerConnectFail;
            }
            else if (ex is System.Net.Sockets.SocketException)
            {
                var ex2 = ex as System.Net.Sockets.SocketException;

                if (ex2.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound)
                {
                    ErrorLevel = MqttConnectionErrorLevel.BrokerConnectFail;
                }
            }


                

        }

        public string UserFacingError()
        {
            string ret = string.Empty;

            // Returns an empty string for None and Unknown, and for a ResponseError whose response
            // is not one of the five refusals listed.
            if (this.ErrorLevel == MqttConnectionErrorLevel.BrokerConnectFail)
            {
                ret = Communications_Comms2_Resources.MQTTBrokerConnectFail;
            }

            else if (this.ErrorLevel == MqttConnectionErrorLevel.ResponseError)
            {

                switch (this.Response)
                {
                    case MqttConnectionResponse.RefusedIdentReject:
                        ret = Communications_Comms2_Resources.MQTTRefusedIdentReject;
                        break;
                    case MqttConnectionResponse.RefusedNotAuthorised:
                        ret = Communications_Comms2_Resources.MQTTRefusedNotAuthorised;
                        break;
                    case MqttConnectionResponse.RefusedProtVer:
                        ret = Communications_Comms2_Resources.MQTTRefusedProtVer;
                        break;
                    case MqttConnectionResponse.RefusedServerUnavailable:
                        ret = Communications_Comms2_Resources.MQTTRefusedServerUnavailable;
                        break;
                    case MqttConnectionResponse.RefusedUserNamePassword:
                        ret = Communications_Comms2_Resources.MQTTRefusedUserNamePassword;
                        break;
                }
            }
            
            return ret;
        }

        // mostly used by diagnostics/loggin
        public override string ToString()
        {
            string ret = string.Empty;

            // Success and broker refusals each have their own format. Every other level is logged
            // with its name and the stored exception message.
            if (this.ErrorLevel == MqttConnectionErrorLevel.None)
            {
                ret = string.Format(Library_Communications_Resources.MQTTSetupSuccessful);
            }
            else if (this.ErrorLevel == MqttConnectionErrorLevel.ResponseError)
            {

                ret = string.Format(Library_Communications_Resources.MQTTSetupFailedResponse, Response.ToString());
            }
            else
            {
                ret = string.Format(Library_Communications_Resources.MQTTSetupFailAttemptLogFormatString, ErrorLevel.ToString(), ErrorMessage);
            }

            return ret;
        }
    }
}
