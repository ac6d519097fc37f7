namespace Pelvevan.BusinessControllers
{
    /// <summary>
    /// Codes the central registry uses for access controller types and role types.
    /// </summary>
    public static class AccessControllerFacadeConstants
    {
        /// <summary>The solution's own staff.</summary>
        public const string ACCESSCONTROLLERTYPE_INTERNALUSER = "I";
        /// <summary>Users from outside the organisation (customers, suppliers).</summary>
        public const string ACCESSCONTROLLERTYPE_EXTERNALUSER = "E";
        /// <summary>Consumers of the solution's services.</summary>
        public const string ACCESSCONTROLLERTYPE_CONSUMERUSER = "C";

        /// <summary>The role that administers a solution's users.</summary>
        public const string SILVERROLETYPEID_USERMANAGER = "UserManager";
    }
}
