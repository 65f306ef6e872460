/*
 * Collects messages and, only when at least one was added, throws them as a single exception whose
 * text joins them with Environment.NewLine. The list is never cleared, so raising twice throws the
 * same text again.
 */
using MelveLin.ExceptionManager;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;

namespace MelveLin.Utils.Geral
{
    public class ExceptionList
    {
        private List<string> _messageList;

        public ExceptionList()
        {
            _messageList = new List<string>();

        }

        public void AddMessage(string message)
        {
            _messageList.Add(message);
        }

        public void AddMessages(List<string> messages)
        {
            if(messages!=null && messages.Count > 0)
                this._messageList.AddRange(messages);
        }

        public string GetMessages()
        {
            string messages ="";
            // Each message after the first gets a newline in front, so ["a", "b"] gives "a" +
            // NewLine + "b". An empty-string first message leaves the next one without a
            // separator.
            this._messageList.ForEach(x => messages += (messages==""? x : Environment.NewLine+ x));
            return messages;
        }

        public void RaiseException()
        {
            if (_messageList.Count > 0)
            {
                throw new Exception(GetMessages());
            }
        }

        public void RaiseBeltaroException()
        {
            if (_messageList.Count > 0)
            {
                // Uses 412 Precondition Failed as the status code.
                throw new BeltaroException(GetMessages(), default(StackTrace), (int)HttpStatusCode.PreconditionFailed, "", null);
            }
        }

        public void RaiseBeltaroException(HttpStatusCode HttpError, StackTrace Stack = null)
        {
            if (_messageList.Count > 0)
            {
                // GetHashCode on this int-based enum yields the numeric status value, such as 400
                // for BadRequest.
                throw new BeltaroException(GetMessages(), "", Stack, HttpError.GetHashCode(), "", null);
            }
        }
    }
}
