/*
 * Models a doctor as a customer item, identified by an extension GUID read from application
 * settings and carrying a database Doctor record. Callers set Doctor, validate it with
 * AreParametersOk, then receive the same record from OnAddCustomer.
 */
#region Using

using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;

#endregion

namespace Evvevo.POS.Customer.Doctor.Model
{
	public class DefaultDoctor : CustomerBase
	{
		public DefaultDoctor(string id, string name) : base(DoctorExtensionUID, id, name) { }
		public Evvevo.POS.CoreHelper.DataBase.Models.Doctor Doctor { get; set; }

		public static readonly Guid DoctorExtensionUID =
			Properties.Settings.Default.ExtenstionUID;

		/// <summary>
		/// Doctor must be assigned before this is called. With pharmacy validation on, name,
		/// practice number and prescriber BHF number must all be non-blank; otherwise only the name
		/// is checked.
		/// </summary>
		public override bool AreParametersOk()
		{
            if (Core.Settings.AppSettings.WebReporter.ConfigurationFactory.PharmacyValidation)
			return !string.IsNullOrWhiteSpace(Doctor.Name) && !string.IsNullOrWhiteSpace(Doctor.PracticeNumber) && !string.IsNullOrWhiteSpace(Doctor.PrescriberBhfNumber);
            else
            return !string.IsNullOrWhiteSpace(Doctor.Name);

        }

		public override IItem Clone(bool newId = false)
		{
			throw new NotImplementedException();
		}

		public override OperationResult<object> OnAddCustomer()
		{
			return new OperationResult<object> { Result = Doctor };
		}

		public override OperationResult<string> OnSuccessResultMessage()
		{
			return new OperationResult<string> { Result = "Your action was completed" };
		}

		/// <summary>
		/// Unlike AreParametersOk, whitespace counts as valid here: "  " returns true.
		/// </summary>
		public bool IsValidName(string value)
		{
			if (String.IsNullOrEmpty(value))
				return false;
			else
				return true;
		}

    }
}
