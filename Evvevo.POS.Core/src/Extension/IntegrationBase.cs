using System;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;

namespace Evvevo.POS.Core.Extension
{
    /// <summary>
    ///     Base Class of every Service Integration
    /// </summary>
    public abstract class IntegrationBase : IExtensionItem
    {
        /// <exclude/>
        protected IntegrationBase(Guid typeUID, string id, string name)
        {
            // Only ExtensionUID is fixed at construction; Id and Name keep public setters, so a
            // clone or caller may rename the item later.
            this.ExtensionUID = typeUID;
            this.Id = id;
            this.Name = name;
        }

        /// <summary>
        ///     It will Initialize POS Functions
        /// </summary>
        public abstract void InitializeThirdPartyFunctions();

        /// <summary>
        /// Logout from the plugin.
        /// </summary>
        public abstract Task<bool> Logout();
        /// <summary>
        ///     it will fetch token from the third party
        /// </summary>
        public abstract Task<OperationResult<ThirdPartyUserData>> FatchTokenFromThirdParty(Action callBack);


        /// <summary>
        ///     it will fatch the token from paytm terminal
        /// </summary>
        public abstract Task<OperationResult<string>> FatchSequenceToken();

        /// <summary>
        ///     It will Transform old link with new Integrated Service Link
        /// </summary>
        public abstract Task<OperationResult<string>> GetTranformLink(string link);

        /// <summary>
        ///     it will cancel the Customer Scanning the Barcode
        /// </summary>
        public abstract void FatchCancel();

        /// <summary>
        ///     clone
        /// </summary>
        public abstract IItem Clone(bool newId = false);

        /// <summary>
        ///     checking and logout
        /// </summary>
        public abstract Task<OperationResult<bool>> CheckAndLogoutAsync();

        /// <summary>
        /// Allow to do custom validation on customer email.
        /// </summary>
        /// <param name="emailId">string</param>
        public abstract OperationResult<bool> CustomValidation(string emailId);

        /// <inheritdoc />
        public string Id { get; set; }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public Guid ExtensionUID { get; }
    }
}
