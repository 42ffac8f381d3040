/*
 * Wraps one Poll for data binding and records the option id the user chose, with -1 meaning none.
 * Only Poll and SelectedPollOption are data members, so those two are what serialization keeps;
 * the other properties read through the wrapped poll.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using DidYouLikeIt.DyliBackEndAccess.DyliModel; 

namespace DidYouLikeIt.ViewModels
{
    [DataContract]
    public class PollViewModel: ViewModelBase
    {
        private Poll poll;
 
        [DataMember]
        public Poll Poll
        {
            get { return poll; }
            // Rejects null, then, for smiley polls with 2 or 4 options, overwrites the option
            // names with emoticon text, happiest first, so the chart labels and thank-you text
            // show faces. Other option counts keep their names.
            set
            { 
                if (value == null)
                    throw new ArgumentNullException("Cannot set poll in PollViewModel to null");
                poll = value;

                if (Smilies) {
                        if (PollOptions.Length == 2) {
                            PollOptions [0].Name = ":)";
                            PollOptions [1].Name = ":(";
                        } else if (PollOptions.Length == 4) {
                            PollOptions [0].Name = ":D";
                            PollOptions [1].Name = ":)";
                            PollOptions [2].Name = ":|";
                            PollOptions [3].Name = ":(";
                        }
				}
            }
        }
 
        public PollViewModel(Poll poll)
        {
            if (poll == null)
                throw new ArgumentNullException("PollViewModel cannot be constructed with a null poll");
            Poll = poll;
            // Set after Poll so a new view model always starts as not yet voted.
            SelectedPollOption = -1;
        }
 
 
        #region Properties bound to Poll object
 
        public string PollTitle
        {
            get { return poll.Name; }
            set
            { 
                // Only a changed title raises the notification, under the name PollTitle rather
                // than Poll.
                if (poll.Name != value)
                { Poll.Name = value; NotifyPropertyChanged("PollTitle"); }
            }
        }
 
        public int Id
        {
            get { return poll.Id; }
        }
 
        public PollOption[] PollOptions
        {
            get { return poll.PollOptions; }
        }

        public bool Smilies{
            get{ return poll.Smilies; }
        }
        #endregion
 
        [DataMember]
        public int SelectedPollOption { get; set; }
    }
}
