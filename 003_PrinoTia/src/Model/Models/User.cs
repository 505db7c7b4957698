using System;

namespace PrinoTia.Model.Models
{
    /// <summary>
    /// The user stored in the local registration file and sent with a registration.
    /// </summary>
    public class User
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        /// <summary>
        /// Identifies this installation; made once and stored with the user.
        /// </summary>
        public string IxnoTec { get; set; } = Guid.NewGuid().ToString();

        public string AbUserId { get; set; }

        public override bool Equals(object obj)
        {
            return obj is User user
                && string.Equals(Email, user.Email) && string.Equals(FirstName, user.FirstName) && string.Equals(LastName, user.LastName)
                && string.Equals(IxnoTec, user.IxnoTec) && string.Equals(AbUserId, user.AbUserId);
        }

        public override int GetHashCode()
        {
            int hash = 13;
            if (!string.IsNullOrWhiteSpace(Email)) hash = (hash * 7) + Email.GetHashCode();
            if (!string.IsNullOrWhiteSpace(IxnoTec)) hash = (hash * 7) + IxnoTec.GetHashCode();
            return hash;
        }
    }
}
