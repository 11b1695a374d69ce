/*
 * Wraps one comment for binding: its author, text and creation time, plus a formatted date string
 * derived from that time. Every setter raises its notification even when the value is unchanged.
 */
using System;
using ZalvoNia.Constants;
using ZalvoNia.Customs;
using ZalvoNia.Enums;
using ZalvoNia.Resources;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels
{
    public class CommentViewModel : ExtendedBindableObject
    {
        private DateTime _createdDate;
        private string _comment;
        private string _createdBy;

        public DateTime CreatedDate
        {
            get { return _createdDate; }
            set
            {
                _createdDate = value;
                RaisePropertyChanged(() => CreatedDate);
                // CreatedDateTimeString has no setter of its own, so it is announced here to make
                // bound labels re-read the date.
                RaisePropertyChanged(() => CreatedDateTimeString);
            }
        }

        /// <summary>
        /// ToLocalTime treats a Utc or Unspecified date as UTC and converts it to local time, while
        /// a Local date is left as is.
        /// </summary>
        public string CreatedDateTimeString => _createdDate.ToLocalTime().ToString(StringResources.DateFormat_MMMddyyyy);

        public string Comment
        {
            get { return _comment; }
            set
            {
                _comment = value;
                RaisePropertyChanged(() => Comment);
            }
        }

        public string CreatedBy
        {
            get { return _createdBy; }
            set
            {
                _createdBy = value;
                RaisePropertyChanged(() => CreatedBy);
            }
        }
    }
}
