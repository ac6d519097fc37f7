using System;
using Pelvevan.Core;

namespace Pelvevan.BusinessControllers
{
    /// <summary>
    /// Base of the central controllers: the facade they run through and the errors of their last
    /// calls (a failing call adds an error instead of throwing).
    /// </summary>
    public abstract class PelvevanCentralController
    {
        protected PelvevanCentralController(AccessControllerNewFacade facade)
        {
            Facade = facade ?? throw new ArgumentNullException(nameof(facade));
            Errors = new Errors();
        }

        protected AccessControllerNewFacade Facade { get; }

        public Errors Errors { get; }

        /// <summary>Runs a registry call; an exception becomes an entry in Errors.</summary>
        protected bool Try(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception ex)
            {
                Errors.Add(new Error(ex.Message));
                return false;
            }
        }
    }
}
