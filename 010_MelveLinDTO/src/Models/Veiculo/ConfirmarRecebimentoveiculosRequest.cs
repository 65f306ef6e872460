/*
 * Carries the input for confirming a vehicle receipt, or for cancelling one through Cancelar. It
 * bundles the receiving operation, the internal note keys used on cancellation, the text of each
 * confirmation question, the Empresa/Revenda/Usuario context, the origin operation and the
 * invoice-and-vehicles payload. No property here has validation attributes, so any of them may
 * arrive unset or at its default.
 */
using MelveLin.DTO.Models;


namespace MelveLin.DTO.Models.Veiculo
{
    public class ConfirmarRecebimentoveiculosRequest
    {
        public OperacaoRecebimentoVeiculoModel InfoOperacao { get; set; } // Verifica se TributaFRETE esta preenchida. checkGerarFichaIndVeiculos.Checked
        public bool GerarFichaIndividualVeic { get; set; }
        /// <summary>
        /// A char rather than a bool, so when it is unset it reads '\0'.
        /// </summary>
        public char Cancelar { get; set; } // Para cancelamento
        public bool UtilizouImportacao { get; set; }
        /// <summary>
        /// Nullable, so a missing base stays distinct from a base of 0.
        /// </summary>
        public decimal? BasePisUsado { get; set; } // Para cancelamento 
        /// <summary>
        /// RaRevendaInterno through RaContadorInterno together identify the one internal note the
        /// cancellation acts on.
        /// </summary>
        public int RaRevendaInterno { get; set; } // Para cancelamento 
        public int RaEmpresaInterno { get; set; } // Para cancelamento 
        public long RaNotaInterno { get; set; } // Para cancelamento
        public string RaSerieInterno { get; set; } // Para cancelamento
        public string RaTipoTransacaoInterno { get; set; } // Para cancelamento
        public int RaContadorInterno { get; set; } // Para cancelamento
        public decimal? ValOpcionaisEd { get; set; }  // valOpcionais => rgNotaFiscal.valOpcionais.Text
        /// <summary>
        /// Each Pergunta* property holds the text of one confirmation prompt in the flow. They are
        /// plain strings with no length limit.
        /// </summary>
        public string PerguntaConfirmaSomatoriaItens { get; set; } //  GrvRcFrmGerenciador.perguntaCancela(Label31.Caption);
        public string PerguntaContinuarChassiCadastrado { get; set; } //   GrvRcFrmGerenciador.perguntaOkCancel(Label36.Caption)
        public string PerguntaContinuarChassiExistenteEstoque { get; set; } //  GrvRcFrmGerenciador.perguntaOkCancel(Label37.Caption)
        public string PerguntaGeraTituloVeiculoEmTransito { get; set; } //   GrvRcFrmGerenciador.perguntaOkCancel(Label38.Caption)
        public string PerguntaDesejaImprimirNotaFiscal { get; set; }
        public string PerguntaLocalizaTributacao { get; set; } // GrvRcFrmGerenciador.perguntaOkCancel(Label42.Caption)
        public string PerguntaConfirmaChaveNfeNaoConfere { get; set; } // Label44.Caption
        public string PerguntaContatoENotaExistente { get; set; } // GrvRcFrmGerenciador.perguntaOkCancel(Label45.Caption)
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public bool NfComplementar { get; set; }
        /// <summary>
        /// FatOperacao and Operacao are nullable, so a missing operation stays null instead of
        /// reading 0.
        /// </summary>
        public int? FatOperacao { get; set; } //operacoes.FatOperacao
        public long? Operacao { get; set; } //operacoes.Operacao
        public int? FatOperacaoOrigem { get; set; } // GrvRcFrmGerenciador.ModalOpcionaRecVei propFornCab.rgNotaFiscal.qryNfeCabFat_operacaoORIGEM
        /// <summary>
        /// Unlike FatOperacaoOrigem, EmpresaOrigem and RevendaOrigem are not nullable, so they read
        /// 0 when unset.
        /// </summary>
        public int EmpresaOrigem { get; set; } // bdImportaNF.LkQueryEmpresasFiliaisImportacaoNF.cnpj
        public int RevendaOrigem { get; set; }  // bdImportaNF.LkQueryEmpresasFiliaisImportacaoNF.Revenda
        public string TransacaoOperacao { get; set; } // OperacoesRec.transacao
        public string DesTransacaoOperacao { get; set; } // OperacoesRec.desTransacao
        public string UfOperacao { get; set; } // OperacoesRec.uf
        public string CodigoCfoOperacao { get; set; } // OperacoesRec.codfiscal
        public string DescricaoCfoOperacao { get; set; } // OperacoesRec.desCodfiscal
        public string TributacaoOperacao { get; set; } // OperacoesRec.tributacao
        // Salvar
        // [MltValVeiculoEntrada.usp]  Monta Veículos a serem colocados em estoque
        public InformacoesSaidaVeiculosResult InformacoesNotaEVeiculos { get; set; } // InformacoesNotaEVeiculos
    }
}
