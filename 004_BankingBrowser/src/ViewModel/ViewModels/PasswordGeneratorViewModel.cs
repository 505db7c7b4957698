/*
 * Exposes the password generation settings for binding and keeps them in one
 * PasswordGeneratorOptions object that the settings properties change in place. The Allow
 * properties set or clear bits in ValidCharacters. The Require properties are mirrored into the
 * RequiredCharacterClasses list, which UpdateRequiredCharacterClassOption rebuilds from scratch.
 * Requiring a class turns on allowing it, and disallowing a class turns off requiring it.
 * GeneratePasswordCommand fills Password from the options, and the copy command is enabled only
 * while Password has non-whitespace text.
 */
using System.Windows;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using BankingBrowser.Model.Password;

namespace BankingBrowser.ViewModel.ViewModels {
    public class PasswordGeneratorViewModel : BaseViewModel {
        /// <summary>
        /// Starts from PasswordGeneratorOptions.Default(); the constructor reads its required
        /// classes back into the Require fields so the checkboxes start in agreement with it.
        /// </summary>
        private readonly PasswordGeneratorOptions _options = PasswordGeneratorOptions.Default();
        private string _password = string.Empty;
        private bool _requireLowerCase;
        private bool _requireUpperCase;
        private bool _requireDigit;
        private bool _requireSpecial;

        public PasswordGeneratorViewModel() {
            this.GeneratePasswordCommand = new RelayCommand(o => this.GeneratePassword());
            this.CopyPasswordToClipboardCommand = new RelayCommand(o => this.CopyPasswordToClipboard(), o => !string.IsNullOrWhiteSpace(this.Password));
            this.InitRequiredCharacterClassProperties();
        }
        public string Password {
            get => this._password;
            // Private, so only GeneratePassword assigns it; SetProperty raises the change notice
            // for bindings.
            private set => this.SetProperty(ref this._password, value, nameof(this.Password));
        }

        /// <summary>
        /// Passed straight to the options with no range check here.
        /// </summary>
        public int Length {
            get => this._options.Length;
            set {
                this._options.Length = value;
                this.InvokePropertyChanged(nameof(this.Length));
            }
        }

        public bool RequireLowerCase {
            get => this._requireLowerCase;
            set {
                // The backing field is set first, then Allow is switched on. Setting
                // AllowLowerCase to true never touches RequireLowerCase, so the two setters do not
                // recurse. The list is rebuilt last so it sees the new value.
                this.SetProperty(ref this._requireLowerCase, value, nameof(this.RequireLowerCase));
                if (value) {
                    this.AllowLowerCase = true;
                }

                this.UpdateRequiredCharacterClassOption();
            }
        }

        public bool RequireUpperCase {
            get => this._requireUpperCase;
            set {
                this.SetProperty(ref this._requireUpperCase, value, nameof(this.RequireUpperCase));
                if (value) {
                    this.AllowUpperCase = true;
                }

                this.UpdateRequiredCharacterClassOption();
            }
        }

        public bool RequireDigit {
            get => this._requireDigit;
            set {
                this.SetProperty(ref this._requireDigit, value, nameof(this.RequireDigit));
                if (value) {
                    this.AllowDigits = true;
                }

                this.UpdateRequiredCharacterClassOption();
            }
        }

        public bool RequireSpecial {
            get => this._requireSpecial;
            set {
                this.SetProperty(ref this._requireSpecial, value, nameof(this.RequireSpecial));
                if (value) {
                    this.AllowSpecial = true;
                }

                this.UpdateRequiredCharacterClassOption();
            }
        }
        public bool AllowUpperCase {
            get => this._options.ValidCharacters.HasFlag(CharacterClass.UpperCase);
            set {
                if (value) {
                    this._options.ValidCharacters |= CharacterClass.UpperCase;
                } else {
                    this._options.ValidCharacters &= ~CharacterClass.UpperCase;
                    // Going through the RequireUpperCase setter, not the field, rebuilds the
                    // required list and raises its change notice. With false, that setter leaves
                    // Allow alone, so the chain ends there.
                    this.RequireUpperCase = false;
                }

                // There is no backing field, so the change notice is raised by hand after the flag
                // changes.
                this.InvokePropertyChanged(nameof(this.AllowUpperCase));
            }
        }

        public bool AllowLowerCase {
            get => this._options.ValidCharacters.HasFlag(CharacterClass.LowerCase);
            set {
                if (value) {
                    this._options.ValidCharacters |= CharacterClass.LowerCase;
                } else {
                    this._options.ValidCharacters &= ~CharacterClass.LowerCase;
                    this.RequireLowerCase = false;
                }

                this.InvokePropertyChanged(nameof(this.AllowLowerCase));
            }
        }

        public bool AllowDigits {
            get => this._options.ValidCharacters.HasFlag(CharacterClass.Digits);
            set {
                if (value) {
                    this._options.ValidCharacters |= CharacterClass.Digits;
                } else {
                    this._options.ValidCharacters &= ~CharacterClass.Digits;
                    this.RequireDigit = false;
                }

                this.InvokePropertyChanged(nameof(this.AllowDigits));
            }
        }

        public bool AllowSpecial {
            get => this._options.ValidCharacters.HasFlag(CharacterClasses.Special);
            set {
                if (value) {
                    this._options.ValidCharacters |= CharacterClasses.Special;
                } else {
                    this._options.ValidCharacters &= ~CharacterClasses.Special;
                    this.RequireSpecial = false;
                }

                // Rebuilt even when enabling, because the required special entry is put together
                // from the special bits that are currently allowed.
                this.UpdateRequiredCharacterClassOption();
                this.InvokePropertyChanged(nameof(this.AllowSpecial));
            }
        }

        /// <summary>
        /// Minus, underscore and brackets have no Require property; they only widen the required
        /// special entry while RequireSpecial is on.
        /// </summary>
        public bool AllowMinus {
            get => this._options.ValidCharacters.HasFlag(CharacterClass.Minus);
            set {
                if (value) {
                    this._options.ValidCharacters |= CharacterClass.Minus;
                } else {
                    this._options.ValidCharacters &= ~CharacterClass.Minus;
                }
                this.UpdateRequiredCharacterClassOption();
                this.InvokePropertyChanged(nameof(this.AllowMinus));
            }
        }

        public bool AllowUnderscore {
            get => this._options.ValidCharacters.HasFlag(CharacterClass.Underscore);
            set {
                if (value) {
                    this._options.ValidCharacters |= CharacterClass.Underscore;
                } else {
                    this._options.ValidCharacters &= ~CharacterClass.Underscore;
                }

                this.UpdateRequiredCharacterClassOption();
                this.InvokePropertyChanged(nameof(this.AllowUnderscore));
            }
        }

        public bool AllowBrackets {
            get => this._options.ValidCharacters.HasFlag(CharacterClass.Brackets);
            set {
                if (value) {
                    this._options.ValidCharacters |= CharacterClass.Brackets;
                } else {
                    this._options.ValidCharacters &= ~CharacterClass.Brackets;
                }

                this.UpdateRequiredCharacterClassOption();
                this.InvokePropertyChanged(nameof(this.AllowBrackets));
            }
        }

        /// <summary>
        /// Stored on the options only; no other property here depends on it.
        /// </summary>
        public bool AllowCharacterRepetition {
            get => this._options.AllowCharacterRepetition;
            set {
                this._options.AllowCharacterRepetition = value;
                this.InvokePropertyChanged(nameof(this.AllowCharacterRepetition));
            }
        }

        public bool ExcludeLookAlikes {
            get => this._options.ExcludeLookAlikes;
            set {
                this._options.ExcludeLookAlikes = value;
                this.InvokePropertyChanged(nameof(this.ExcludeLookAlikes));
            }
        }

        public ICommand GeneratePasswordCommand { get; }

        public ICommand CopyPasswordToClipboardCommand { get; }

        /// <summary>
        /// Reached only through the command, whose predicate requires Password to have
        /// non-whitespace text.
        /// </summary>
        private void CopyPasswordToClipboard() {
            Clipboard.SetText(this.Password);
        }

        private void GeneratePassword() {
            this.Password = PasswordGenerator.Generate(this._options);
        }

        /// <summary>
        /// Writes the backing fields, not the setters. The setters call
        /// UpdateRequiredCharacterClassOption, which clears and refills the very list being
        /// enumerated, and they would also change the Allow flags. HasFlag checks that all bits of
        /// its argument are present, so one combined entry can set several fields.
        /// </summary>
        private void InitRequiredCharacterClassProperties() {
            foreach (var characterClass in this._options.RequiredCharacterClasses) {
                if (characterClass.HasFlag(CharacterClass.LowerCase)) {
                    this._requireLowerCase = true;
                }

                if (characterClass.HasFlag(CharacterClass.UpperCase)) {
                    this._requireUpperCase = true;
                }

                if (characterClass.HasFlag(CharacterClass.Digits)) {
                    this._requireDigit = true;
                }

                // True only if every bit of CharacterClasses.Special is present in the entry.
                if (characterClass.HasFlag(CharacterClasses.Special)) {
                    this._requireSpecial = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the required list in a fixed order: lower, upper, digits, special. Example:
        /// with RequireLowerCase and RequireSpecial set and AllowUnderscore on, the list becomes
        /// [LowerCase, Special | Underscore].
        /// </summary>
        private void UpdateRequiredCharacterClassOption() {
            this._options.RequiredCharacterClasses.Clear();

            if (this._requireLowerCase) {
                this._options.RequiredCharacterClasses.Add(CharacterClass.LowerCase);
            }

            if (this._requireUpperCase) {
                this._options.RequiredCharacterClasses.Add(CharacterClass.UpperCase);
            }

            if (this._requireDigit) {
                this._options.RequiredCharacterClasses.Add(CharacterClass.Digits);
            }

            if (this._requireSpecial) {
                // The special requirement is a single entry. It combines the Special bits with
                // whichever of Minus, Underscore and Brackets are allowed, so they are grouped
                // into that one class rather than added as separate requirements.
                CharacterClass characterClass = CharacterClasses.Special;
                if (this.AllowMinus) {
                    characterClass |= CharacterClass.Minus;
                }
                if (this.AllowUnderscore) {
                    characterClass |= CharacterClass.Underscore;
                }
                if (this.AllowBrackets) {
                    characterClass |= CharacterClass.Brackets;
                }
                this._options.RequiredCharacterClasses.Add(characterClass);
            }
        }
    }
}
