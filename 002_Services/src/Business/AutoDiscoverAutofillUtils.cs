/*
 * Holds the outcome of one login-form search: whether a form was found, plus the ids of its form
 * and controls.
 */
namespace App.Connections
{
    public class AutofillDiscoveryResult
    {
        public bool Discovered { get; set; }
        public string FormId { get; set; }
        public string PasswordControlId { get; set; }
        public string SubmitControlId { get; set; }
        public string[] SubmitControlIds { get; set; }
        public string UserNameControlId { get; set; }
    }
}
