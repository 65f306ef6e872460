namespace MelveLin.DTO.Models.SisLog
{
    using System.ComponentModel;

    /// <summary>
    /// Operations logged (SisLogBaseModel.Operacao, cast to int) by the integrations whose process has no
    /// list of its own.
    /// </summary>
    public enum EnumSisLogOperacao
    {
        // codes made out: no file shows them; set to the database's values
        [Description("Inclusão das mensagens da integração Mobile Scania")]
        Integracao_Mobile_Scania_Inclusao = 1
    }
}
