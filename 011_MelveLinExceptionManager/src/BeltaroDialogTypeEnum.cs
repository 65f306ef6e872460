namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// The kind of dialog a BeltaroException asks the front end to show, passed as its status code:
    /// a plain message the user acknowledges (the 412 MensagemDoUsuario reply) or a yes/no question
    /// (the 208 ValidarComUsuario reply, whose body is the dialog).
    /// </summary>
    public enum BeltaroDialogTypeEnum
    {
        OkStatus = ExceptionManager.StatusCodeDeErro.MensagemDoUsuario,
        YesNoQuestion = ExceptionManager.StatusCodeDeErro.ValidarComUsuario
    }
}
