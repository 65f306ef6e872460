namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// Values shared with the front end in the dialog payloads (BeltaroDialogConfirmationModel.TituloPara).
    /// </summary>
    public static class PublicConstants
    {
        /// <summary>
        /// The dialog's title is shown on the first screen of the dialog.
        /// </summary>
        public const string Tela1 = "Tela1";
    }
}
