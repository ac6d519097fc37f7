using System;
using System.Collections.Generic;
using Pelvevan.Central;

namespace Pelvevan.BusinessControllers
{
    /// <summary>
    /// The access to the central registry (users, roles, solutions, access controllers) on behalf
    /// of one logged-in user. The central controllers of <see cref="PelvevanCentralControllerFactory"/>
    /// run through it.
    /// </summary>
    public class AccessControllerNewFacade
    {
        public AccessControllerNewFacade(CentralStore store, object loggedInUser)
        {
            Store = store ?? throw new ArgumentNullException(nameof(store));
            LoggedInUser = loggedInUser;
        }

        /// <summary>The central registry.</summary>
        public CentralStore Store { get; }

        /// <summary>The user the facade acts for.</summary>
        public object LoggedInUser { get; }

        /// <summary>
        /// The central users with this user name (compared without case); central user names of
        /// solution users have the form "realm\name".
        /// </summary>
        public List<CentralUser> GetPelvevanUserByUsername(string userName)
            => Store.FindUsers(user => string.Equals(user.UserName, userName, StringComparison.OrdinalIgnoreCase));
    }
}
