namespace MelveLin.DTO.Models.Faturamento.EFDReinf
{
    /// <summary>
    /// Names, numbers and messages the EFD-Reinf modules take through
    /// <c>using static MelveLin.DTO.Models.Faturamento.EFDReinf.EFDReinf</c>. The texts are the
    /// ones the sibling events (R-4010, R-4040) write out in full.
    /// </summary>
    public static class EFDReinf
    {
        /// <summary>
        /// Tables, key columns and flag values of the EFD tables.
        /// </summary>
        public static class Constants
        {
            public const string ID_EVENTO = "ID_EVENTO";
            public const string EFD_IDEPGTO = "EFD_IDEPGTO";
            public const string ID_IDEPGTO = "ID_IDEPGTO";
            public const string EFD_INFOPGTO = "EFD_INFOPGTO";
            public const string ID_INFOPGTO = "ID_INFOPGTO";
            public const string EFD_INFOPGTOEXT = "EFD_INFOPGTOEXT";
            public const string ID_INFOPGTOEXT = "ID_INFOPGTOEXT";
            public const string EFD_INFOPROCRET = "EFD_INFOPROCRET";
            public const string ID_INFOPROCRET = "ID_INFOPROCRET";
            public const string EFD_INFOPROCJUD = "EFD_INFOPROCJUD";
            public const string ID_INFOPROCJUD = "ID_INFOPROCJUD";
            public const string EFD_IDEADV = "EFD_IDEADV";
            public const string ID_IDEADV = "ID_IDEADV";

            /// <summary>
            /// Payment with no withheld tax.
            /// </summary>
            public const string SEM = "SEM";

            /// <summary>
            /// Preparado of an event prepared anew, whose names are looked up again.
            /// </summary>
            public const string NOVO = "NOVO";
        }

        public static class NumeroConstants
        {
            public const int UM = 1;
            public const int EXCEPTION_DEFAULT_412 = 412;
        }

        /// <summary>
        /// Withheld tax of a payment.
        /// </summary>
        public static class EFDTipoTributo
        {
            public const string IR = "IR";
            public const string PCC = "PCC";
        }

        public static class FaturamentoError
        {
            /// <summary>
            /// {0} the event Id, {1} the error.
            /// </summary>
            public const string ERRO_REMOVER_REGISTROS_REINF_EFD = "[Erro REINF0002] Falha ao remover os registros para o ID [{0}]. Erro completo: [{1}].";

            /// <summary>
            /// {0} the event Id.
            /// </summary>
            public const string ERRO_EVENTO_SEM_RETENCOES = "[Erro REINF0020] O evento [{0}] não poderá ser gravado pois não possui retenções/nota.";

            /// <summary>
            /// Given to FatEfdReinfUtils.RetornarEGravarMensagemExcecao, which fills {0} with the error.
            /// </summary>
            public const string ERRO_GRAVAR_REGISTRO_4020_EFD_BD = "[Erro REINF0003] Falha ao gravar os registros. Erro completo: [{0}].";
        }
    }
}
