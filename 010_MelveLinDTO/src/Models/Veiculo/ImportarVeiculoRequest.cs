namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Checks whether a vehicle exists for a given Empresa and Revenda, and carries the receiving
    /// operation data.
    /// </summary>
    public class ImportarVeiculoRequest
    {
        public string Veiculo { get; set; } // Procedure [VeiExisteVei] 
        public int Revenda { get; set; } // Procedure [VeiExisteVei] 
        public int Empresa { get; set; } // Procedure [VeiExisteVei] 
        public OperacaoRecebimentoVeiculoModel InfoOperacao { get; set; } // GrvRcFrmGerenciador.operacoesRec -> retorna informações da operação de recebimento: Tributação, CFOP, "Cálculo do PisCofins"

        /// <summary>
        /// These operation fields are strings, while ResultSelregistroOperacaoRecebimentoVeiculo
        /// types CodigoCfo and Tributacao as numbers. Convert between them.
        /// </summary>
        public string TransacaoOperacao { get; set; } // OperacoesRec.transacao
        public string DesTransacaoOperacao { get; set; } // OperacoesRec.desTransacao
        public string UfOperacao { get; set; } // OperacoesRec.uf
        public string CodigoCfoOperacao { get; set; } // OperacoesRec.codfiscal
        public string DescricaoCfoOperacao { get; set; } // OperacoesRec.desCodfiscal
        public string TributacaoOperacao { get; set; } // OperacoesRec.tributacao
        public string perguntaConfirmacaoSituacao { get; set; } // GrvRcFrmGerenciador.perguntaCancela
    }
}
