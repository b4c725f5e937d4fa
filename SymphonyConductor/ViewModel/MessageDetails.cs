/*
 * Carries a message's request type and text, both fixed at construction, plus a response that can
 * be filled in later.
 */
using System;

namespace Symphony.Conductor.ViewModel
{
    public class MessageDetails
    {
        private string mText;
        private MessageRequest mType;
        /// <summary>
        /// Not set by the constructor, so it holds the enum's default value until Response is
        /// assigned.
        /// </summary>
        private MessageResponse mResponse;

        public MessageDetails(MessageRequest msgType, string msgText)
        {
            mText = msgText;
            mType = msgType;
        }

        public string Text
        {
            get
            {
                return mText;
            }
        }

        public MessageRequest Type
        {
            get
            {
                return mType;
            }
        }

        public MessageResponse Response
        {
            get
            {
                return mResponse;
            }
            set
            {
                mResponse = value;
            }
        }
    }
}
