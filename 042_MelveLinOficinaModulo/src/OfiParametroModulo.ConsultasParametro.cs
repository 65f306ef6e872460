using MelveLin.DTO.Models.Oficina;
using System;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    // OfiParametroModulo: single OFI_PARAMETRO values read by the workshop modules
    public partial class OfiParametroModulo
    {
        /// <summary>
        /// AUTOSHOP_ESTOQUE_ZERO: only 'S' lets parts go out with zero stock.
        /// </summary>
        public bool ObterAutoshopEstoqueZero(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<string>("SELECT AUTOSHOP_ESTOQUE_ZERO FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction) == "S";
        }

        /// <summary>
        /// VALIDA_SERIE_MAODEOBRA as stored ('S'/'N'), null when the store has no value.
        /// </summary>
        public char? ObterValidaSerieMaodeobra(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string valor = DbContext.ObterScalar<string>("SELECT VALIDA_SERIE_MAODEOBRA FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction);
            return string.IsNullOrEmpty(valor) ? (char?)null : valor[0];
        }

        /// <summary>
        /// Minutes of road test plus washing (AGENDA_TEMPO_TESTE + AGENDA_TEMPO_LAVAGEM), a null column counting as zero.
        /// </summary>
        public int ObterTempoTesteLavagem(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<int>("SELECT COALESCE(AGENDA_TEMPO_TESTE, 0) + COALESCE(AGENDA_TEMPO_LAVAGEM, 0) FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// TEMPO_MINIMO_AGENDA_MECANICO in minutes, zero when not set.
        /// </summary>
        public int ObterTempoMinimoAgendaMecanico(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<int>("SELECT COALESCE(TEMPO_MINIMO_AGENDA_MECANICO, 0) FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// ORIGEM_TRAFEGO of the workshop contacts; null when the store has no value.
        /// </summary>
        public int? ObterOrigemTrafego(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<int?>("SELECT ORIGEM_TRAFEGO FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// TIPO_AGENDAMENTO 'T': the workshop schedules by time.
        /// </summary>
        public bool AgendamentoEhPorTempo(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<string>("SELECT TIPO_AGENDAMENTO FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction) == "T";
        }

        /// <summary>
        /// Print settings of the service order: the Lorneren revision debit and the special OS code.
        /// </summary>
        public OfiParametroImpressaoOSModel ObterParametrosImpressaoOS(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.Obter<OfiParametroImpressaoOSModel>("SELECT FAB_DEBITO_REVISAO_LORNEREN FatDebitoRevisaoLorneren, COALESCE(COD_OS_ESPECIAL, 0) CodOSEspecial FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// IMP_NF_VEICULOS_OS and IMP_NF_VEICULOS_OS_PJ: whether the vehicle invoice is printed on the
        /// service order for an individual and for a company.
        /// </summary>
        public ValorNFVeiculosOSModel ValorNFVeiculosOS(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.Obter<ValorNFVeiculosOSModel>("SELECT IMP_NF_VEICULOS_OS ImpNfVeiculosOs, IMP_NF_VEICULOS_OS_PJ ImpNfVeiculosOsPj FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// ENCERRAR_OS_POR_SOLICITACAO 'S': the order is closed request by request (a null column counting as 'N').
        /// </summary>
        public bool EncerrarOSPorSolicitacao(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<string>("SELECT COALESCE(ENCERRAR_OS_POR_SOLICITACAO, 'N') FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction) == "S";
        }

        /// <summary>
        /// Whether the advisor is free from inicio to fim: no other attendance (another contact) booked
        /// with him that is not closed (SITUACAO 8) nor has its booking cancelled (SITUACAO_AGENDAMENTO)
        /// overlaps the period.
        /// </summary>
        public bool AgendamentoAutorizadoConsultor(int empresa, int revenda, int vendedor, long contato, DateTime inicio, DateTime fim, IDbTransaction transaction = null)
        {
            string sql = @"SELECT COUNT(1)
                             FROM OFI_ATENDIMENTO
                            WHERE EMPRESA = :empresa
                              AND REVENDA = :revenda
                              AND VENDEDOR_AGENDADO = :vendedor
                              AND CONTATO <> :contato
                              AND SITUACAO <> 8
                              AND SITUACAO_AGENDAMENTO IS NULL
                              AND DTA_AGENDAMENTO < :fim
                              AND DTA_TERMINO > :inicio";

            return DbContext.ObterScalar<int?>(sql, new { empresa, revenda, vendedor, contato, inicio, fim }, transaction).GetValueOrDefault() == 0;
        }

        /// <summary>
        /// The quality-control settings: UTILIZA_CQ and the users warned when an order's services
        /// are closed (USU_ALERTA_CQ_RESPONSAVEL, comma separated).
        /// </summary>
        public OfiParametroCompletoModel DadosOfiParametroCQ(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.Obter<OfiParametroCompletoModel>("SELECT UTILIZA_CQ UtilizaCq, USU_ALERTA_CQ_RESPONSAVEL UsuAlertaCqResponsavel FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// The quote settings: AUTORIZAR_ORCAMENTO and the blocks without a quote, in general and
        /// per service type (external, internal, warranty, revision).
        /// </summary>
        public OfiParametroAuxiliar RetornaDadosEspecificosOfiParametro(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.Obter<OfiParametroAuxiliar>(@"SELECT AUTORIZAR_ORCAMENTO AutorizarOrcamento,
                                                                  BLOQUEAR_SEM_ORCAMENTO BloquearSemOrcamento,
                                                                  BLOQUEAR_SEM_ORCAMENTO_EXT BloquearSemOrcamentoEXT,
                                                                  BLOQUEAR_SEM_ORCAMENTO_INT BloquearSemOrcamentoINT,
                                                                  BLOQUEAR_SEM_ORCAMENTO_GAR BloquearSemOrcamentoGAR,
                                                                  BLOQUEAR_SEM_ORCAMENTO_REV BloquearSemOrcamentoREV
                                                             FROM OFI_PARAMETRO
                                                            WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// EMITIR_NFDESCLIVR_GARANTIA and its transaction type TIPO_TRANSACAO_NFDESCLGAR.
        /// </summary>
        public ObterNfDescLivrGarantiaResponseModel ObterNfDescLivrGarantia(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return DbContext.Obter<ObterNfDescLivrGarantiaResponseModel>("SELECT EMITIR_NFDESCLIVR_GARANTIA EmitirNfdesclivrGarantia, TIPO_TRANSACAO_NFDESCLGAR TipoTransacaoNfDescLGar FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction);
        }
    }
}
