/*
 * Filters for listing vehicles to receive. It has bool switches that choose which set is searched,
 * and optional Veiculo, Chassi, Situacao and RevendaSelecionada values that stay null when they
 * are not given. The bools read false by default.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiculosParaRecebimentoRequest
    {
        // [VeiSelVeiculosRec.usp] Consulta de Veículos para Recebimento
        // checkSDRefernotaCanc.Checked
        public bool NfRefNotaCancel { get; set; }
        // [GrvRcFrmGerenciador.perguntaCancela(Label10.Caption
        public string perguntaConfirmacaoSituacao { get; set; }
        public int Revenda { get; set; }
        public int Empresa { get; set; }
        public bool UsaRevendaPadrao { get; set; }
        public bool BuscaVeiculosFicha { get; set; }
        public bool VeiculoEmEstoque { get; set; }
        public bool ConsiderarRevenda { get; set; } // checkDesconsideraRevenda
        public bool ExibirSD { get; set; } // checkExibirSDRefNotaCanc.Checked
        public int? RevendaSelecionada { get; set; } // SelPropFterAv[TrmGrvRcFrmGerenciador.EdAuxRecEdtPropostaChange].lkpRevendaVendedor.LookupValue)
        public string Veiculo { get; set; }
        /// <summary>
        /// Chassi and Situacao are int? here, while Veiculo is a string.
        /// </summary>
        public int? Chassi { get; set; }
        public int? Situacao { get; set; }
    }
}
