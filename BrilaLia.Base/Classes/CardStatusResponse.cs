/*
 * Holds the result of a card status check as a flat set of read-write properties: cardholder
 * identity, the validity window, access limits, permission flags and a message to show. Every
 * property except Acceptance is backed by an explicit private field. None of them validate or
 * raise change notifications, so each value reads back exactly as it was assigned. The nullable
 * members (RestRounds, ValidTill, ValidFrom and Owner) tell an absent value apart from zero or a
 * default date, while the bool and decimal members start as false and 0.
 */
using System;

namespace BrilaLia.Base.Classes
{
    public class CardStatusResponse
    {
        private bool _isNameChangedField;

        private string _nameField;

        private string _firstNameField;

        private string _clubField;

        private string _companyField;

        private bool _isCardClosedField;

        private DateTime? _validTillField;

        private DateTime? _validFromField;

        private decimal _maxAccessField;

        private decimal _maxClubAccessField;

        private bool _isValidWeekdayField;

        private bool _fullRoundsPossibleField;

        private bool _showChangerField;

        private bool _isAccessAllowedField;

        private bool _is9LochRoundsAllowedField;

        private bool _is18LochRoundsAllowedField;

        private bool _isNotSoldInClubField;

        private string _messageField;

        private bool _existSoldDataField;
        private bool _showMessageBoxField;
        private string _email;
        private string group;
        private decimal? _restRounds;
        /// <summary>
        /// Null means no value was assigned, which is different from 0, so test HasValue before
        /// use.
        /// </summary>
        public decimal? RestRounds { get { return _restRounds; } set { _restRounds = value; } }
        public bool IsNameChanged
        {
            get => _isNameChangedField;
            set => _isNameChangedField = value;
        }

        public string Name
        {
            get => _nameField;
            set => _nameField = value;
        }

        public string FirstName
        {
            get => _firstNameField;
            set => _firstNameField = value;
        }

        public string Club
        {
            get => _clubField;
            set => _clubField = value;
        }

        public string Company
        {
            get => _companyField;
            set => _companyField = value;
        }

        public bool IsCardClosed
        {
            get => _isCardClosedField;
            set => _isCardClosedField = value;
        }

        /// <summary>
        /// Null when no end date was set; nothing here checks that ValidFrom comes before
        /// ValidTill.
        /// </summary>
        public DateTime? ValidTill
        {
            get => _validTillField;
            set => _validTillField = value;
        }

        public DateTime? ValidFrom
        {
            get => _validFromField;
            set => _validFromField = value;
        }

        /// <summary>
        /// This is a decimal rather than an int, so a value such as 0.5 can be stored; it starts as
        /// 0, and so does MaxClubAccesses.
        /// </summary>
        public decimal MaxAccesses
        {
            get => _maxAccessField;
            set => _maxAccessField = value;
        }

        public decimal MaxClubAccesses
        {
            get => _maxClubAccessField;
            set => _maxClubAccessField = value;
        }

        public bool IsValidWeekday
        {
            get => _isValidWeekdayField;
            set => _isValidWeekdayField = value;
        }

        public bool FullRoundsPossible
        {
            get => _fullRoundsPossibleField;
            set => _fullRoundsPossibleField = value;
        }

        public bool ShowChanger
        {
            get => _showChangerField;
            set => _showChangerField = value;
        }

        public bool IsAccessAllowed
        {
            get => _isAccessAllowedField;
            set => _isAccessAllowedField = value;
        }

        /// <summary>
        /// The 9 and 18 flags are independent of each other, and nothing here keeps them in line
        /// with FullRoundsPossible or IsAccessAllowed.
        /// </summary>
        public bool Is9LochRoundsAllowed
        {
            get => _is9LochRoundsAllowedField;
            set => _is9LochRoundsAllowedField = value;
        }

        public bool Is18LochRoundsAllowed
        {
            get => _is18LochRoundsAllowedField;
            set => _is18LochRoundsAllowedField = value;
        }

        public bool IsNotSoldInClub
        {
            get => _isNotSoldInClubField;
            set => _isNotSoldInClubField = value;
        }

        /// <summary>
        /// Message and ShowMessageBox are separate, so assigning text does not make ShowMessageBox
        /// true.
        /// </summary>
        public string Message
        {
            get => _messageField;
            set => _messageField = value;
        }

        public bool ExistSoldData
        {
            get => _existSoldDataField;
            set => _existSoldDataField = value;
        }

        public bool ShowMessageBox
        {
            get => _showMessageBoxField;
            set => _showMessageBoxField = value;
        }

        public string Email
        {
            get => _email;
            set => _email = value;
        }

        public string Group
        {
            get
            {
                return group;
            }
            set
            {
                group = value;
            }
        }

        /// <summary>
        /// This is the only auto-property, and it is an int, while MandantType.Acceptance and
        /// Mandate.Acceptance are strings, so comparing them needs a conversion.
        /// </summary>
        public int Acceptance { get; set; }
        private int? _owner;

        /// <summary>
        /// Null when no owner was assigned, which is different from an owner id of 0.
        /// </summary>
        public int? Owner { get => _owner; set { _owner = value; } }
    }
}
