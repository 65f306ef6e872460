/*
 * Serves the per-mechanic CDT maintenance screen. It reads one mechanic's entries and totals for a
 * day, decides which fields the screen enables or makes read-only, validates each step of an entry
 * (O.S., service, start and end times, value), and writes or deletes entries. Most methods first
 * load the CDT parameter row through ofiParametroCDTModulo and the revenda's brand through
 * GerRevendaModulo, then branch on their flags and on brand checks such as "GM", "SCA", "TOYO" and
 * "RENNOTIA". GravaLancamento reruns VerificaGravaLancamento, writes through
 * FuncoesGeraisOficinaModulo.GravaCdt, then runs the SMS, schedule and real-hour apportioning
 * steps in turn. ExcluiLancamento is the one method that opens an explicit database transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Requests.Oficina.CDT;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Veiculo.Modulo;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Apart from the helper modules in its fields, the class holds no state between calls, so each
    /// public method works as a standalone request handler that takes the company and revenda keys
    /// from its filter.
    /// </summary>
    public class ManutencaoCdtMecanicoModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with a default (null) context, so DbContext is
        /// whatever the base class makes of that.
        /// </summary>
        public ManutencaoCdtMecanicoModulo() : this(default) { }

        /// <summary>
        /// These helper modules are built without the context passed to this class. Calls made
        /// through them run outside ExcluiLancamento's transaction.
        /// </summary>
        readonly FuncoesGerais funcoesGerais = new FuncoesGerais();
        readonly OfiParametroModulo ofiParametroModulo = new OfiParametroModulo();
        readonly OfiParametroCDTModulo ofiParametroCDTModulo = new OfiParametroCDTModulo();
        readonly OfiMecanicoModulo ofiMecanicoModulo = new OfiMecanicoModulo();

        #region Inicialização Tela

        /// <summary>
        /// Used when an existing context (and its transaction support) must be shared, as
        /// ExcluiLancamento does when it passes DbContext to the modules it creates.
        /// </summary>
        public ManutencaoCdtMecanicoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Builds the screen's initial flags from the brand, a user permission and the CDT
        /// parameters, plus the date the screen should open on.
        /// </summary>
        public InicializaCdtMecanicoModel InicializaTela(InicializaManutencaoCdtMecanicoModel filtro)
        {
            var marca = new GerRevendaModulo().ObterMarca(filtro.Empresa, filtro.Revenda, default);
            var parametroCdt = ofiParametroCDTModulo.GetParametroCDT(filtro.Empresa, filtro.Revenda);
            
            // Reopens on the last CDT's date only while that CDT is still open ("A") and dated.
            // For example, an open CDT dated the 10th gives the 10th; a closed one, or an open one
            // with no date, gives the current moment.
            var dataCdt = parametroCdt.SituacaoUltimoCDT == "A" && parametroCdt.DataUltimoCDT.HasValue
                            ? parametroCdt.DataUltimoCDT
                            : DateTime.Now;

            // DataCdt can read .Value directly because both branches above yield a value.
            // HoraCentesimal tells the screen to work in decimal hours instead of clock times.
            var retorno = new InicializaCdtMecanicoModel
            {
                AdicionalLiberado = marca.VerificaMarca("GM"),
                ValorLiberado = funcoesGerais.PermissaoFuncao(filtro.Usuario, 76),
                DataCdt = dataCdt.Value,
                DescricaoMoLiberado = parametroCdt.AlterarDescricaoMO == "S",
                HoraCentesimal = parametroCdt.HoraCentesimal == "S"
            };

            return retorno;
        }
        #endregion

        #region Mostra Cdt
        /// <summary>
        /// Returns the mechanic's CDT rows for the whole calendar day of filtro.Data, after
        /// refusing mechanics that may not be shown. Any BeltaroException raised inside is rethrown
        /// with the same message and status code.
        /// </summary>
        public List<ListaCdtPorMecanicoModel> MostraCdt(FiltroManutencaoCdtMecanicoModel filtro)
        {
            try
            {
                var parametroCdt = ofiParametroCDTModulo.GetParametroCDT(filtro.Empresa, filtro.Revenda);
                var Mecanico = ofiMecanicoModulo.ObterOfiMecanico(filtro.Empresa, filtro.Revenda, filtro.Mecanico)
                           ?? throw new BeltaroException("Mecânico não encontrado");

                // Non-productive mechanics are refused only when the parameter forbids updating
                // non-productive time (AtualizarImprodutivo "N"). Otherwise they are listed like
                // any other mechanic.
                if (parametroCdt.AtualizarImprodutivo == "N" && Mecanico.Produtivo != 'S')
                {
                    throw new BeltaroException($"Mecânico não é produtivo.");
                }

                // Status values 1 to 5 each block the listing with their own message. Any other
                // status, including 0, falls through to the query.
                switch (Mecanico.Status)
                {
                    case 1:
                        throw new BeltaroException($"O mecânico está com status de: [{"Férias"}]");
                    case 2:
                        throw new BeltaroException($"O mecânico está com status de: [{"Demitido"}]");
                    case 3:
                        throw new BeltaroException($"O mecânico está com status de: [{"Falta"}]");
                    case 4:
                        throw new BeltaroException($"O mecânico está com status de: [{"Curso"}]");
                    case 5:
                        throw new BeltaroException($"O mecânico está com status de: [{"Treinamento"}]");
                    default:
                        break;
                }

                // The provider decides both the date literal format used by CNPUtils.DataHoraPSql
                // and the row-number expression, because ROWNUM exists only in Oracle.
                var banco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
                // The day window runs from midnight to one second before the next midnight. For
                // example, 2 March 14:35 gives 2 March 00:00:00 to 2 March 23:59:59.
                var dataInicio = filtro.Data.Date;
                var dataFim = filtro.Data.Date.AddDays(1).AddSeconds(-1);
                var rownum = DbContext.IsSqlServer() ? " ROW_NUMBER() OVER(ORDER BY CDT.EMPRESA ASC) " : " ROWNUM ";
                // With MostrarTprPorLcto "S", every row shows its own HORA_PADRAO when positive,
                // otherwise the service's UNIDADE_TEMPO. Without it, only the row with the latest
                // start that day for the same O.S., lançamento and mechanic gets the service's
                // UNIDADE_TEMPO, and the other rows get null.
                var unidadeTempo = parametroCdt.MostrarTprPorLcto == "S" ? $@" case when CDT.HORA_PADRAO > 0 then CDT.HORA_PADRAO
                                                                                 else (Select UNIDADE_TEMPO from OFI_SERVICO
															                           where EMPRESA = CDT.EMPRESA and SERVICO = CDT.SERVICO) 
                                                                            end UnidadeTempo, "
                                   : $@" case when CDT.DTA_INICIO = (Select max(DTA_INICIO) 
                                                                        from OFI_CDT 
                                                                        where NRO_OS  = CDT.NRO_OS 
                                                                          and EMPRESA = CDT.EMPRESA 
                                                                          and REVENDA = CDT.REVENDA 
                                                                          and DTA_INICIO between {CNPUtils.DataHoraPSql(dataInicio, banco)}
                                                                                             and {CNPUtils.DataHoraPSql(dataFim, banco)} 
                                                                          and MECANICO = CDT.MECANICO 
                                                                          and NRO_LANCAMENTO = CDT.NRO_LANCAMENTO ) then (Select UNIDADE_TEMPO 
                                                                                                                          from OFI_SERVICO
                                                                                                                          where EMPRESA = CDT.EMPRESA 
                                                                                                                            and SERVICO = CDT.SERVICO) end UnidadeTempo, ";

                // Quantidade follows the same latest-start rule, so an entry worked at 08:00 and
                // again at 13:00 shows the charged quantity only on the 13:00 row. TprAcumulado
                // and CobradoAcumulado are filled only on SEQUENCIA 1 rows. They sum standard time
                // (HORA_PADRAO, or UNIDADE_TEMPO when it is zero or null) and charged quantity
                // over the mechanic's rows that share exactly the same DTA_INICIO. A HORA_MAQUINA
                // of 'S' is shown as '*'. CodigoServico joins the model and labour codes with a
                // dash, for example "X1" and "0200" give "X1-0200".
                var sqlBase = $@" Select case 
                                                        when CDT.DTA_INICIO = (Select max(OCD.DTA_INICIO) 
                                                                               from OFI_CDT OCD 
                                                                               left outer join OFI_SERVICO_OS OSO on (OSO.EMPRESA = OCD.EMPRESA
                                                                                                                   and OSO.REVENDA = OCD.REVENDA
                                                                                                                   and OSO.NRO_OS  = OCD.NRO_OS
                                                                                                                   and OSO.NRO_LANCAMENTO = OCD.NRO_LANCAMENTO
                                                                                                                   and OSO.MECANICO = OCD.MECANICO)
                                                                               where OCD.NRO_OS  = CDT.NRO_OS 
                                                                                 and OCD.EMPRESA = CDT.EMPRESA 
                                                                                 and OCD.REVENDA = CDT.REVENDA 
                                                                                 and OCD.DTA_INICIO between {CNPUtils.DataHoraPSql(dataInicio, banco)}
                                                                                                        and {CNPUtils.DataHoraPSql(dataFim, banco)} 
                                                                                 and OCD.MECANICO = CDT.MECANICO 
                                                                                 and OCD.NRO_LANCAMENTO = CDT.NRO_LANCAMENTO ) then SOS.QUANTIDADE 
                                                     end Quantidade,
                                                     {unidadeTempo}
                                                     {rownum} Lancamento,
                                                     CASE WHEN CDT.SEQUENCIA = 1 THEN 
	                                                        (SELECT SUM (CASE WHEN COALESCE(CDT2.HORA_PADRAO, 0) = 0 THEN OSE.UNIDADE_TEMPO
                                                                              ELSE CDT2.HORA_PADRAO 
                                                                         END)
                                                             FROM OFI_CDT CDT2
					                                         INNER JOIN OFI_SERVICO OSE ON (OSE.EMPRESA = CDT2.EMPRESA
							                                                                    AND OSE.SERVICO = CDT2.SERVICO)
                                                             WHERE CDT2.EMPRESA = CDT.EMPRESA
                                                               AND CDT2.REVENDA =  CDT.REVENDA
                                                               AND CDT2.MECANICO = CDT.MECANICO
                                                               AND CDT2.DTA_INICIO = CDT.DTA_INICIO)
	                                                 END TprAcumulado,
	                                                 CASE WHEN CDT.SEQUENCIA = 1 THEN
		                                                    (SELECT SUM (OSO.QUANTIDADE) 
		                                                     FROM OFI_CDT CDT2
		                                                     INNER JOIN OFI_SERVICO_OS OSO ON (OSO.EMPRESA = CDT.EMPRESA
                                                                                           AND OSO.REVENDA = CDT2.REVENDA
                                                                                           AND OSO.NRO_OS = CDT2.NRO_OS
                                                                                           AND OSO.NRO_LANCAMENTO = CDT2.NRO_LANCAMENTO)
                                                             WHERE CDT2.EMPRESA = CDT.EMPRESA
                                                               AND CDT2.REVENDA =  CDT.REVENDA
                                                               AND CDT2.MECANICO = CDT.MECANICO
                                                               AND CDT2.DTA_INICIO = CDT.DTA_INICIO)
	                                                 END CobradoAcumulado,
                                                     CDT.DTA_INICIO DataInicio,
                                                     CDT.DTA_ENCERRAMENTO DataEncerramento,
                                                     CDT.TIPO_SERVICO TipoServico,
                                                     CDT.NRO_OS NroOs,
                                                     CDT.NRO_LANCAMENTO NroLancamento,
                                                     CASE WHEN CDT.HORA_MAQUINA = 'S' THEN '*'
														  ELSE CDT.HORA_MAQUINA
													 END HoraMaquina,
                                                     CDT.HORA_REAL HoraReal,
                                                     CDT.TIPO_HORA TipoHora,
                                                     CDT.SERVICO Servico,
                                                     CDT.EXECUTADO_SECAO ExecutadoSecao,
                                                     CDT.SEQUENCIA Sequencia,
                                                     CDT.SITUACAO Situacao,
                                                     SRV.MODELO_SERVICO ModeloServico,
                                                     SRV.MAODEOBRA Maodeobra,
                                                     CASE WHEN SRV.MODELO_SERVICO IS NOT NULL AND SRV.MAODEOBRA IS NOT NULL THEN
                                                            CONCAT(CONCAT(SRV.MODELO_SERVICO, '-'), SRV.MAODEOBRA)
                                                          ELSE NULL
                                                     END CodigoServico,
                                                     SRV.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
                                                     SRV.ADICIONAL_SERVICO AdicionalServico,
                                                     MO.DES_RESUMIDA DesResumida,
                                                     SOS.VAL_SERVICO ValServico,
                                                     TS.PRODUTIVO Produtivo,
                                                     CASE WHEN SOS.DESCRICAO IS NULL THEN
                                                            MO.DES_RESUMIDA
                                                          ELSE SOS.DESCRICAO
                                                     END Descricao,
                                                     SOS.OBS_MECANICO ObsMecanico,
                                                     OS.NRO_SOLICITACAO NroSolicitacao,
                                                     OS.DES_SOLICITACAO DescricaoSolicitacao,
                                                     OS.CONTATO Contato
                                              from OFI_CDT CDT
                                              inner join OFI_TIPO_SERVICO TS on (TS.EMPRESA = CDT.EMPRESA
                                                                             and TS.REVENDA = CDT.REVENDA
                                                                             and TS.TIPO_SERVICO = CDT.TIPO_SERVICO)
                                              left outer join OFI_SERVICO SRV on (CDT.EMPRESA = SRV.EMPRESA
                                                                              and CDT.SERVICO = SRV.SERVICO)
                                              left outer join OFI_MAODEOBRA MO on (MO.EMPRESA   = SRV.EMPRESA
                                                                               and MO.MAODEOBRA = SRV.MAODEOBRA)
                                              left outer join OFI_SERVICO_OS SOS on (SOS.EMPRESA = CDT.EMPRESA
                                                                                 and SOS.REVENDA = CDT.REVENDA
                                                                                 and SOS.NRO_OS  = CDT.NRO_OS
                                                                                 and SOS.NRO_LANCAMENTO = CDT.NRO_LANCAMENTO)
                                              left outer join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = SOS.EMPRESA
                                                                                    and OOS.REVENDA = SOS.REVENDA
                                                                                    and OOS.NRO_OS = SOS.NRO_OS)
                                              left outer join OFI_SOLICITACAO OS on (OS.EMPRESA = OOS.EMPRESA
                                                                                 and OS.REVENDA = OOS.REVENDA
                                                                                 and OS.CONTATO = OOS.CONTATO
                                                                                 and OS.TIPO_SERVICO = SOS.TIPO_SERVICO
                                                                                 and OS.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO)
                                              where CDT.EMPRESA = :Empresa
                                                and CDT.REVENDA = :Revenda
                                                and CDT.MECANICO = :Mecanico
                                                and CDT.DTA_INICIO between {CNPUtils.DataHoraPSql(dataInicio, banco)}
                                                                       and {CNPUtils.DataHoraPSql(dataFim, banco)} 
                                              order by CDT.DTA_INICIO, CDT.SEQUENCIA ";

                // The :Empresa, :Revenda and :Mecanico placeholders take their values from the
                // matching properties of filtro. The dates are already written into the SQL text.
                return DbContext.ObterLista<ListaCdtPorMecanicoModel>(sqlBase, filtro);
            }
            catch (BeltaroException ex)
            {
                // Only BeltaroException is caught here, so other exception types propagate
                // unchanged.
                throw new BeltaroException(ex.Message, "", httpCode: ex.GetStatusCode());
            }
        }
        #endregion

        #region Bloqueia Campos a Tela

        /// <summary>
        /// Maps the selected option (filtro.Opcao) and the row state (filtro.Situacao) into a set
        /// of enabled and read-only flags. For each field group the enabled flag copies
        /// filtro.Situacao and the read-only flag is its negation.
        /// </summary>
        public BloquearCamposCdtPorMecanico BloqueiaCampos(ValidaBloqueiaCamposCdtMecanico filtro)
        {
            // Closing ("F") is allowed only on an open grid row. Any SituacaoGrid other than 'A'
            // stops here before any parameters are read.
            if (filtro.Opcao == "F" && filtro.SituacaoGrid != 'A')
                throw new BeltaroException("O lançamento selecionado deve estar aberto.");

            var marca = new GerRevendaModulo().ObterMarca(filtro.Empresa, filtro.Revenda, default);
            var parametroCdt = ofiParametroCDTModulo.GetParametroCDT(filtro.Empresa, filtro.Revenda);

            // Read-only is simply the inverse of Situacao. For example, Situacao true gives
            // Liberado true and Leitura false for every field set from these two values.
            var situacao = !filtro.Situacao;

            BloquearCamposCdtPorMecanico bloqueioCampos = new();

            // Service and O.S. fields are set only for options "I" and "A"; any other option
            // leaves them at the model's initial values.
            if (filtro.Opcao is "I" or "A")
            {
                //Grupo Serviço
                bloqueioCampos.ModeloServicoLiberado = filtro.Situacao;
                bloqueioCampos.ModeloServicoLeitura = situacao;
                bloqueioCampos.MaodeobraLiberado = filtro.Situacao;
                bloqueioCampos.MaodeoobraLeitura = situacao;
                // The additional-service field opens only when the brand check for "GM" passes.
                // For that brand it is never marked read-only, whatever the situation.
                bloqueioCampos.AdicionalLiberado = filtro.Situacao && marca.VerificaMarca("GM");
                bloqueioCampos.AdicionalLeitura = situacao && !marca.VerificaMarca("GM");
                bloqueioCampos.SecaoLiberado = filtro.Situacao;
                bloqueioCampos.SecaoLeitura = situacao;

                //Grupo OS
                bloqueioCampos.NroOsLiberado = filtro.Situacao;
                bloqueioCampos.NroOsLeitura = situacao;
                bloqueioCampos.TipoServicoLiberado = filtro.Situacao;
                bloqueioCampos.TipoServicoAuxLeitura = situacao;

                // The description field is touched only when the parameter allows changing the
                // labour description; otherwise it keeps the model's initial values.
                if (parametroCdt.AlterarDescricaoMO == "S")
                {
                    bloqueioCampos.DescricaoLiberado = filtro.Situacao;
                    bloqueioCampos.DescricaoLeitura = situacao;
                }
            }
            else if (filtro.Opcao == "")
            {
                // The keep-open field is handled only when the option is the empty string, not
                // null.
                bloqueioCampos.ManterAbertoLiberado = filtro.Situacao;
                bloqueioCampos.ManterAbertoLeitura = situacao;
            }

            // Hour fields come from BloqueiaCamposHora for every option except "A", including a
            // null option. With "A" they keep the model's initial values.
            if (filtro.Opcao != "A")
            {
                var retornoCamposBloqueados = BloqueiaCamposHora(filtro);
                bloqueioCampos.HoraInicioCentesimalLiberado = retornoCamposBloqueados.HoraInicioCentesimalLiberado;
                bloqueioCampos.HoraInicioCentesimalLeitura = retornoCamposBloqueados.HoraInicioCentesimalLeitura;

                bloqueioCampos.HoraFimCentesimalLiberado = retornoCamposBloqueados.HoraFimCentesimalLiberado;
                bloqueioCampos.HoraFimCentesimalLeitura = retornoCamposBloqueados.HoraFimCentesimalLeitura;

                bloqueioCampos.HoraInicioLiberado = retornoCamposBloqueados.HoraInicioLiberado;
                bloqueioCampos.HoraInicioLeitura = retornoCamposBloqueados.HoraInicioLeitura;

                bloqueioCampos.HoraFimLiberado = retornoCamposBloqueados.HoraFimLiberado;
                bloqueioCampos.HoraFimLeitura = retornoCamposBloqueados.HoraFimLeitura;
            }

            // Hour type, charged hours, value and mechanic notes follow Situacao for every option.
            bloqueioCampos.TipoHoraLiberado = filtro.Situacao;
            bloqueioCampos.TipoHoraLeitura = situacao;

            bloqueioCampos.HoraCobradaLiberado = filtro.Situacao;
            bloqueioCampos.HoraCobradaLeitura = situacao;

            bloqueioCampos.ValorLiberado = filtro.Situacao;
            bloqueioCampos.ValorLeitura = situacao;

            bloqueioCampos.ObsMecanicoLiberado = filtro.Situacao;
            bloqueioCampos.ObsMecanicoLeitura = situacao;

            bloqueioCampos.TprLiberado = filtro.Situacao;
            // The standard-time field stays read-only when the HoraPadrao parameter is "N", even
            // if the row is editable.
            bloqueioCampos.TprLeitura = parametroCdt.HoraPadrao == "N" || situacao;

            // The request field is enabled only when no lançamento is selected (null), not merely
            // an empty one.
            bloqueioCampos.SolicitacaoLiberada = filtro.Lancamento is null;
            return bloqueioCampos;
        }
        /// <summary>
        /// Computes the hour-field flags for either the decimal-hour pair or the clock-time pair,
        /// never both, according to the HoraCentesimal parameter. The pair that is not used keeps
        /// the model's initial values.
        /// </summary>
        public BloquearCamposHoraCdTPorMecanico BloqueiaCamposHora(ValidaBloqueiaCamposCdtMecanico filtro)
        {
            var retorno = new BloquearCamposHoraCdTPorMecanico();
            var parametroCdt = ofiParametroCDTModulo.GetParametroCDT(filtro.Empresa, filtro.Revenda);

            var situacao = !filtro.Situacao;
            // End-hour fields are set only when closing ("F") or when no option is given; for
            // other options they keep the model's initial values.
            var limparCampos = filtro.Opcao is "F" or null;
            // Hour fields are read-only when the user lacks function 239 and the HoraIniFim
            // parameter is "N", or when the row itself is not editable.
            var desabilitaCampos = (!funcoesGerais.PermissaoFuncao(filtro.Usuario, 239) && parametroCdt.HoraIniFim == "N") || situacao;

            // The start field is never enabled while closing ("F"): only the end time may change
            // when a lançamento is closed.
            if (parametroCdt.HoraCentesimal == "S")
            {
                retorno.HoraInicioCentesimalLiberado = filtro.Situacao && filtro.Opcao != "F";
                retorno.HoraInicioCentesimalLeitura = desabilitaCampos;

                if (limparCampos)
                {
                    retorno.HoraFimCentesimalLiberado = filtro.Situacao;
                    retorno.HoraFimCentesimalLeitura = desabilitaCampos;
                }
            }
            else
            {
                retorno.HoraInicioLiberado = filtro.Situacao && filtro.Opcao != "F";
                retorno.HoraInicioLeitura = desabilitaCampos;

                if (limparCampos)
                {
                    retorno.HoraFimLiberado = filtro.Situacao;
                    retorno.HoraFimLeitura = desabilitaCampos;
                }
            }

            return retorno;
        }
        #endregion

        #region Ordem de Serviço
        /// <summary>
        /// Loads one O.S. with its service counters, price policy and, for each service type, a due
        /// date and the login of the user who authorised it past that date.
        /// </summary>
        public DadosOsCdtMecanicoModel RetornaDadosOs(int empresa, int revenda, int nroOs)
        {
            #region sql
            // Each due date is the emission date plus the parameter's day count, and only when
            // that count and the type's counter are both positive; otherwise it is null. The PMS
            // due date reuses the warranty ("_G") day count. The inner joins to OFI_PARAMETRO and
            // OFI_ATENDIMENTO mean an O.S. missing either row is not returned.
            const string sql =
                @"Select OS.NRO_OS NroOs, 
                         OS.CONTATO Contato, 
                         OS.SITUACAO_OS SituacaoOs, 
                         OS.SERVICO_EXTERNO ServicoExterno,
                         OS.SERVICO_INTERNO ServicoInterno, 
                         OS.SERVICO_GARANTIA ServicoGarantia, 
                         OS.SERVICO_REVISAO ServicoRevisao, 
                         OS.SERVICO_PMS_SCANIA ServicoPmsScania,
                         ATE.POLITICA_PRECO PoliticaPreco, 
                         OS.SITUACAO_LANCAMENTO SituacaoLancamento, 
                         OS.DTA_EMISSAO DtaEmissao, 
                         CASE 
                           WHEN (PAR.DIAS_VENCIMENTO_OS_E > 0 AND OS.SERVICO_EXTERNO > 0) THEN 
                             OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_E
                           ELSE NULL
                         END VencimentoOsE, 
                         (SELECT US.LOGIN 
                          FROM GER_USUARIO US 
                          WHERE US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_E) AutorizanteOsE, 
                          CASE 
                            WHEN (PAR.DIAS_VENCIMENTO_OS_I > 0 AND OS.SERVICO_INTERNO > 0) THEN 
                              OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_I
                            ELSE NULL
                          END VencimentoOsI, 
                          (SELECT US.LOGIN 
                           FROM GER_USUARIO US 
                           WHERE US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_I) AutorizanteOsI,
                          CASE 
                            WHEN (PAR.DIAS_VENCIMENTO_OS_G > 0 AND OS.SERVICO_GARANTIA > 0) THEN 
                              OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_G
                            ELSE NULL
                          END VencimentoOsG, 
                          (SELECT US.LOGIN 
                           FROM GER_USUARIO US
                           WHERE US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_G) AutorizanteOsG,
                          CASE 
                            WHEN (PAR.DIAS_VENCIMENTO_OS_G > 0 AND OS.SERVICO_PMS_SCANIA > 0) THEN 
                              OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_G
                            ELSE NULL
                          END VencimentoOsPms,
                          (SELECT US.LOGIN 
                           FROM GER_USUARIO US 
                           WHERE US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_PMS_SCA) AutorizanteOsPmsSca,
                          CASE 
                            WHEN (PAR.DIAS_VENCIMENTO_OS_R > 0 AND OS.SERVICO_REVISAO > 0) THEN 
                              OS.DTA_EMISSAO+PAR.DIAS_VENCIMENTO_OS_R
                            ELSE NULL
                          END VencimentoOsR, 
                          (SELECT US.LOGIN 
                           FROM GER_USUARIO US 
                           WHERE US.USUARIO = OS.USUARIO_AUTORIZANTE_OS_R) AutorizanteOsR
                  FROM OFI_ORDEM_SERVICO OS
                  INNER JOIN OFI_PARAMETRO PAR ON (PAR.EMPRESA = OS.EMPRESA
                                               AND PAR.REVENDA = OS.REVENDA)
                  INNER JOIN OFI_ATENDIMENTO ATE ON (ATE.EMPRESA = OS.EMPRESA
                                                 AND ATE.REVENDA = OS.REVENDA
                                                 AND ATE.CONTATO = OS.CONTATO)
                  WHERE OS.EMPRESA = :empresa
                    AND OS.REVENDA = :revenda
                    AND OS.NRO_OS  = :nroOs ";
            #endregion

            // Callers treat a null result as "O.S. not found".
            return DbContext.Obter<DadosOsCdtMecanicoModel>(sql, new { empresa, revenda, nroOs });
        }
        /// <summary>
        /// Checks that an O.S. can take a new CDT entry and suggests its service type, price
        /// policy, chassis and service model. Each refusal is a BeltaroException rethrown with its
        /// status code.
        /// </summary>
        public RetornoServicoCdtMecanico VerificaOs(VerificaOsCdtMecanico filtro) 
        {
            try
            {
                var osFiltrada = RetornaDadosOs(filtro.Empresa, filtro.Revenda, filtro.NroOs)
                                 ?? throw new BeltaroException("Ordem de Serviço não encontrada.");

                var marca = new GerRevendaModulo().ObterMarca(filtro.Empresa, filtro.Revenda, default);

                // O.S. situation 7 and 9 always block. Situation 8 blocks only when the brand
                // check for "SCA" passes; for other brands it is allowed.
                switch (osFiltrada.SituacaoOs)
                {
                    case 7:
                        throw new BeltaroException("Ordem de Serviço cancelada.");
                    case 9:
                        throw new BeltaroException("Ordem de Serviço já encerrada.");
                    case 8 when marca.VerificaMarca("SCA"):
                        throw new BeltaroException("Ordem de Serviço com Faturamento Parcial (PMS)");
                }

                // An O.S. whose SituacaoLancamento is "F" is refused even if its own situation
                // would allow entries.
                if (osFiltrada.SituacaoLancamento == "F")
                {
                    throw new BeltaroException("Ordem de Serviço fechada para lançamentos");
                }

                var parametrosCdt = ofiParametroCDTModulo.GetParametroCDT(filtro.Empresa, filtro.Revenda);

                // Casting the flag to int? and comparing with 'S' is true only when the flag holds
                // 'S'. A null flag makes the comparison false, so the date check is skipped.
                if ((int?)parametrosCdt.BloquearLctoCDT == 'S' && filtro.Data < osFiltrada.DataEmissao)
                {
                    throw new BeltaroException("Data Lançamento do CDT não pode ser inferior que a Data de Emissão da O.S.");
                }

                // A service type is suggested only when TIPO_SERVICO_UNICO is "S" or the contact
                // has exactly one type; otherwise the field comes back empty for the user to
                // choose.
                var tipoServicoUnico = ofiParametroModulo.ObterParametroOficina(filtro.Empresa, filtro.Revenda, "TIPO_SERVICO_UNICO");
                var tiposDeServico = new OfiSolicitacaoModulo().RetornaTipoServico(filtro.Empresa, filtro.Revenda, osFiltrada.Contato);

                var retorno = new RetornoServicoCdtMecanico
                {
                    TipoServico = tipoServicoUnico == "S" || tiposDeServico.Count == 1 ? tiposDeServico[0] : "",
                    PoliticaPreco = osFiltrada.PoliticaPreco,
                };

                var modeloDeServico = new OfiAtendimentoModulo().RetornaAtendimentoCdtMecanico(filtro.Empresa, filtro.Revenda, osFiltrada.Contato);

                if (modeloDeServico is not null)
                {
                    retorno.Chassi = modeloDeServico.Chassi;
                    // For "SCA" with a 17-character chassis, a model whose fourth character is "G"
                    // is cut to characters five to eight. For example "ABCG1234XY" becomes "1234";
                    // any other model is passed through unchanged.
                    retorno.ModeloServico = marca.VerificaMarca("SCA") && 
                                            modeloDeServico.Chassi.Length == 17 && modeloDeServico.ModeloServico.Substring(3, 1) == "G"
                                          ? modeloDeServico.ModeloServico.Substring(4, 4)
                                          : modeloDeServico.ModeloServico;
                }
                
                return retorno;
            }
            catch (BeltaroException ex)
            {
                throw new BeltaroException(ex.Message, "", httpCode: ex.GetStatusCode());
            }
        }
        /// <summary>
        /// Returns true only after three checks pass in order: due date, service type not closed,
        /// and a request with the same type on the O.S. Each failure throws instead of returning
        /// false.
        /// </summary>
        public bool VerificaTipoServico(VerificaOsCdtMecanico filtro)
        {
            var dadosOs = RetornaDadosOs(filtro.Empresa, filtro.Revenda, filtro.NroOs)
                          ?? throw new BeltaroException("Ordem de Serviço não encontrada.");

            var tiposDeServicoOs = new OfiTipoServicoModulo().RetornaTipoServicoSelecionado(filtro.Empresa, filtro.Revenda, filtro.TipoServico);

            var marca = new GerRevendaModulo().ObterMarca(filtro.Empresa, filtro.Revenda, default);

            // The type letter from RetornaTipoServicoSelecionado drives both validations below.
            ValidaLctoOsVencida(dadosOs, tiposDeServicoOs, marca);

            ValidaTipoServico(dadosOs, tiposDeServicoOs, marca);

            if (!new OfiSolicitacaoModulo().VerificaSolicitacaoTipoServico(filtro.Empresa, filtro.Revenda, dadosOs.Contato, filtro.TipoServico))
            {
                throw new BeltaroException("Não foi encontrada uma solicitação na O.S. com o mesmo tipo de serviço informado.");
            }

            return true;
        }
        /// <summary>
        /// Blocks an entry when the due date for the O.S.'s service type has passed (due date at or
        /// before now) and no authorising user is recorded. Types "E", "I", "G" and "R" use their
        /// own due date; "C" is checked only when the brand check for "SCA" passes. An authorising
        /// login equal to "" counts as missing, while a null one does not match "".
        /// </summary>
        public void ValidaLctoOsVencida(DadosOsCdtMecanicoModel dadosOs, string tipoServicoOs, string marca)
        {
            if ((tipoServicoOs == "E" && dadosOs.VencimentoOsE.HasValue && dadosOs.VencimentoOsE <= DateTime.Now && dadosOs.AutorizanteOsE == "") ||
                (tipoServicoOs == "I" && dadosOs.VencimentoOsI.HasValue && dadosOs.VencimentoOsI <= DateTime.Now && dadosOs.AutorizanteOsI == "") ||
                (tipoServicoOs == "G" && dadosOs.VencimentoOsG.HasValue && dadosOs.VencimentoOsG <= DateTime.Now && dadosOs.AutorizanteOsG == "") ||
                (tipoServicoOs == "R" && dadosOs.VencimentoOsR.HasValue && dadosOs.VencimentoOsR <= DateTime.Now && dadosOs.AutorizanteOsR == "") ||
                (marca.VerificaMarca("SCA") && tipoServicoOs == "C" && dadosOs.VencimentoOsPms.HasValue && dadosOs.VencimentoOsPms <= DateTime.Now && dadosOs.AutorizanteOsPms == ""))
            {
                throw new BeltaroException(@"A ordem de serviço está vencida.

Autorize o desbloqueio da O.S em: [Oficina - Ordem de Serviço - Manutenção - Aba Solicitações] e efetue a liberação no campo [Autorizante].

É necessário possuir a função [382 - Autorizar desbloqueio de O.S. Vencidas].");
            }
        }
        /// <summary>
        /// Service counters of 8 or 9 mark an E, I, G or R type as closed. For "SCA" type "C" the
        /// closed range is 7 to 9 inclusive.
        /// </summary>
        public void ValidaTipoServico(DadosOsCdtMecanicoModel dadosOs, string tipoServicoOs, string marca)
        {
            if ((tipoServicoOs == "E" && dadosOs.ServicoExterno is 8 or 9) ||
                (tipoServicoOs == "I" && dadosOs.ServicoInterno is 8 or 9) ||
                (tipoServicoOs == "G" && dadosOs.ServicoGarantia is 8 or 9) ||
                (tipoServicoOs == "R" && dadosOs.ServicoRevisao is 8 or 9) ||
                (marca.VerificaMarca("SCA") && tipoServicoOs == "C" && dadosOs.ServicoPmsScania is >= 7 and <= 9))
            {
                throw new BeltaroException("Tipo de serviço já encerrado ou O.S. fechada para lançamento.");
            }
        }

        #endregion

        #region Verifica Mão De Obra

        /// <summary>
        /// Returns the service model found by OfiModeloServicoModulo, or throws when none is
        /// registered.
        /// </summary>
        public OfiModeloServicoModel VerificaModeloServico(ModeloServicoModel filtro)
        {
            return new OfiModeloServicoModulo().RetornaModeloServico(filtro)
                   ?? throw new BeltaroException("Modelo de Serviço não cadastrado.");
        }

        /// <summary>
        /// An unknown labour code yields an empty description rather than null.
        /// </summary>
        public string VerificaMaodeobra(OfiMaoDeObraBaseModel ofiMaodeobra)
        {
            return new OfiMaoDeObraModulo().BuscaDescricaoMO(ofiMaodeobra.Empresa, ofiMaodeobra.Maodeobra) ?? "";
        }

        /// <summary>
        /// Turns the entered start time into a full date-time, checks it against the mechanic's
        /// existing CDT and working hours, and returns it in both clock and decimal form along with
        /// the hour type and the machine-time mark.
        /// </summary>
        public RetornoDataInicialCdtMecanicoModel ValidaDataInicial(FiltroDataCdtMecanicoModel filtro)
        {
            if (filtro.HoraInicial is null && filtro.HoraInicialCentesimal is null)
            {
                throw new BeltaroException("Horário não disponível ou fora do expediente do mecânico.");
            }

            // A clock time wins over a decimal one. For example, decimal 8.5 on 2 March becomes 2
            // March 08:30.
            var inicioOperando = filtro.HoraInicial is null
                                    ? filtro.Data.Date + TimeSpan.FromHours(filtro.HoraInicialCentesimal!.Value)
                                    : filtro.Data.Date + filtro.HoraInicial.Value;

            var ofiCdt = new OfiCdtModulo();
            // The working-hours check applies only when no CDT already exists at that moment, so a
            // start that lands on an existing entry skips the working-hours test.
            if (ofiCdt.ObterDadosCdt(filtro.Empresa, filtro.Revenda, filtro.Mecanico, inicioOperando) == null &&
                !ofiMecanicoModulo.HorarioValidoMecanico(filtro.Empresa, filtro.Revenda, filtro.Mecanico, inicioOperando, inicioOperando))
            {
                throw new BeltaroException("Horário não disponível ou fora do expediente do mecânico.");
            }

            var bloqueiaCdt = ofiParametroCDTModulo.GetParametroCDT(filtro.Empresa, filtro.Revenda).BloquearLctoCDT;
            // When entries are blocked before the O.S. emission date, a start earlier than that
            // emission is refused. Without an O.S. number this check is skipped.
            if ((int?) bloqueiaCdt == 'S' && filtro.NroOs > 0)
            {
                var resultado = new OfiOrdemServicoModulo()
                    .ObterOrdemServicoSimplificado(filtro.Empresa, filtro.Revenda, filtro.NroOs.Value);

                if (inicioOperando < resultado.DtaEmissao)
                {
                    throw new BeltaroException("Data Lançamento do CDT não pode ser inferior que a Data de Emissão da O.S.");
                }
            }

            // Both formats are rebuilt from the combined value, so a decimal entry comes back as
            // clock time and the other way round.
            var retorno = new RetornoDataInicialCdtMecanicoModel
            {
                HoraInicial = inicioOperando.TimeOfDay,
                HoraInicialCentesimal = HoraCentesimal(inicioOperando.TimeOfDay)
            };

            // Hour type 'N' is returned when BuscaTipoHora accepts the moment, otherwise 'E'.
            retorno.TipoHora = new OfiHorarioMecanicoModulo().BuscaTipoHora(filtro.Empresa, filtro.Revenda, filtro.Mecanico, inicioOperando) ? 'N' : 'E';
            // The '*' machine-time mark appears when a system time was sent and its time of day
            // differs from the entered start. ValidaCamposGravar later stores it as "S".
            retorno.HoraMaquina = filtro.DataHoraSistema.HasValue && filtro.DataHoraSistema.Value.TimeOfDay != inicioOperando.TimeOfDay
                                    ? '*'
                                    : null;

            return retorno;
        }
        /// <summary>
        /// Validates the end of an entry against its start and the mechanic's schedule, and returns
        /// the end in both formats, the real hours from CalculaHoraReal and the keep-open defaults.
        /// </summary>
        public RetornoDataFinalCdtMecanicoModel ValidaDataFinal(FiltroDataCdtMecanicoModel filtro)
        {
            // Missing end and missing start together are refused here with the availability
            // message.
            if (filtro.HoraFinal is null && filtro.HoraFinalCentesimal is null)
            {
                if (filtro.HoraInicial is null && filtro.HoraInicialCentesimal is null)
                {
                    throw new BeltaroException("Horário não disponível ou fora do expediente do mecânico.");
                }
            }

            var inicioOperando = filtro.HoraInicial is null
                                    ? filtro.Data.Date + TimeSpan.FromHours(filtro.HoraInicialCentesimal!.Value)
                                    : filtro.Data.Date + filtro.HoraInicial.Value;

            var fimOperando = filtro.HoraFinal is null
                                ? filtro.Data.Date + TimeSpan.FromHours(filtro.HoraFinalCentesimal!.Value)
                                : filtro.Data.Date + filtro.HoraFinal.Value;


            // For example, start 14:00 and end 13:30 on the same day fail here. Both times are
            // always placed on filtro.Data's date.
            if (fimOperando < inicioOperando)
            {
                throw new BeltaroException("Hora final menor que a hora inicial.");
            }

            var ofiCdt = new OfiCdtModulo();
            // As with the start, an existing CDT overlapping the interval bypasses the
            // working-hours test.
            if (ofiCdt.ObterDadosCdt(filtro.Empresa, filtro.Revenda, filtro.Mecanico, inicioOperando, fimOperando) == null &&
                !ofiMecanicoModulo.HorarioValidoMecanico(filtro.Empresa, filtro.Revenda, filtro.Mecanico, inicioOperando, fimOperando))
            {
                throw new BeltaroException("Horário não disponível ou fora do expediente do mecânico.");
            }

            // Without an O.S. the keep-open fields come back null, which leaves them untouched.
            // With an O.S. they default to tab on, editable, and 'N'.
            var retorno = new RetornoDataFinalCdtMecanicoModel
            {
                HoraFinal = fimOperando.TimeOfDay,
                HoraFinalCentesimal = HoraCentesimal(fimOperando.TimeOfDay),
                HoraReal = new OfiHorarioMecanicoModulo().CalculaHoraReal(filtro.Empresa, filtro.Revenda, filtro.Mecanico, inicioOperando, fimOperando),
                ManterAbertoTab = filtro.NroOs is null ? null : true,
                ManterAbertoLeitura = filtro.NroOs is null ? null : false,
                ManterAberto = filtro.NroOs is null ? null : 'N'
            };

            return retorno;
        }
        
        /// <summary>
        /// Prepares deletion (option E): checks the permissions, refuses the first item of a
        /// service that has a sequence, and builds the yes/no prompt. An empty Lancamento returns
        /// an empty confirmation model without any prompt.
        /// </summary>
        public BeltaroDialogConfirmationModel ValidaOpcaoE(OpcaoECdtMecanicoModel filtro) 
        {
            // A CDT day already closed ("F" from SituacaoCdt) needs function 122 on top of the
            // delete permission checked next.
            if (SituacaoCdt(filtro.Empresa, filtro.Revenda, filtro.Data) == "F" && !funcoesGerais.PermissaoFuncao(filtro.Usuario, 122))
            {                
                throw new BeltaroException("Usuário não possui permissão para manutenção em CDT já encerrado. (Função: 122)");
            }

            if (!funcoesGerais.PermissaoFuncao(filtro.Usuario, 139))
            {
                throw new BeltaroException("Usuário não possui permissão para excluir lançamentos do CDT. (Função: 139)");
            }

            var cdt = new OfiCdtModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                Mecanico = filtro.Mecanico,
                DataInicio = filtro.Data
            };

            var retorno = new BeltaroDialogConfirmationModel();

            // Only the first item (Sequencia 1) is protected; later items of a sequence may be
            // deleted.
            if (filtro.Sequencia == 1 && new OfiCdtModulo().ServicoPossuiSequencia(cdt))
            {
                throw new BeltaroException("Serviço possui sequência. Não pode ser excluído.");
            }

            // The "RENNOTIA" prefixes built below are combined with either the invoice message or
            // the plain question, depending on whether the service already has an invoice.
            if (filtro.Lancamento != "")
            {
                var marca = new GerRevendaModulo().ObterMarca(filtro.Empresa, filtro.Revenda, default);
                var tipoMarca = GerRevendaModulo.BuscaGerRevenda(filtro.Empresa, filtro.Revenda, "TIPO_MARCA");
                var rennotiaCdt = new RennotiaMultiplosServicosModulo();

                var rennotiaBaseModel = new RennotiaMultiplosServicosBaseModel
                {
                    Empresa = filtro.Empresa,
                    Revenda = filtro.Revenda,
                    NroOs = filtro.NroOs,
                    Mecanico = filtro.Mecanico,
                    Servico = filtro.Servico,
                    NroLancamento = filtro.NroLancamento
                };

                var retornoRennotia = "";
                var mensagemRennotia = "";
                // For RENNOTIA with TIPO_MARCA "C", the prompt warns that the service also exists among
                // the multiple-service entries.
                if (marca.VerificaMarca("RENNOTIA") && tipoMarca == "C" && rennotiaCdt.VerificaRennotiaMultiplosServicos(rennotiaBaseModel))
                {
                    retornoRennotia = "Este Serviço Existe em [Apontamento Multiplos Serviços], Confirma Para ";
                    mensagemRennotia = "Este Serviço Existe em [Apontamento Multiplos Serviços], e ";
                }

                // When ValidaServicoOs returns true the prompt warns that an invoice has been
                // issued. Otherwise the plain delete question is used.
                if (new OfiServicoOSModulo().ValidaServicoOs(filtro.Empresa, filtro.Revenda, filtro.NroOs, filtro.Servico, filtro.TipoServico))
                {
                    retorno = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagemRennotia + " O serviço já possui nota fiscal emitida. Excluir este registro ?");
                }
                else
                {
                    retorno = ConfiguracoesComunsDeDialogo.PerguntaSimNao(retornoRennotia + " Excluir este registro?");
                }
            }
            
            return retorno;
        }

        #endregion

        #region Exclui Lançamento
        /// <summary>
        /// Deletes a CDT entry and its dependent rows. The two checks run before the transaction
        /// opens; the brand-specific deletions, the CDT deletion and the O.S. change date all
        /// commit together.
        /// </summary>
        public bool ExcluiLancamento(ExcluirManutencaoCdtMecanicoModel filtro)
        {
            // These checks throw before anything is written, so a refusal needs no rollback.
            VerificaExcluirFrenteCaixaFaturada(filtro);

            VerificaExcluirRevisaoExpressa(filtro);

            var marca = new GerRevendaModulo().ObterMarca(filtro.Empresa, filtro.Revenda, default);
            var tipoMarca = GerRevendaModulo.BuscaGerRevenda(filtro.Empresa, filtro.Revenda, "TIPO_MARCA");

            // Everything up to the commit shares one transaction. A BeltaroException rolls all of
            // it back, including the brand-specific deletions.
            var transaction = DbContext.IniciaTransacao();
            try
            {
                // For "TOYO", box type and express-review status are read inside the same
                // transaction that later deletes the rows.
                if (marca.VerificaMarca("TOYO"))
                {
                    var ofiBoxModulo = new OfiBoxModulo(DbContext);
                    var boxDoMecanico = ofiBoxModulo.VerificaBoxCdt(filtro.Empresa, filtro.Revenda, filtro.Mecanico, transaction);

                    var revisaoExpressa = new OfiSolicitacaoModulo(DbContext).VerificaRevisaoExpressa(filtro.Empresa, filtro.Revenda, filtro.NroOs, transaction);

                    // The Selrozo schedule and box cleanup happens only when a service code is
                    // present. A mechanic in a type "5" box also has the CDT deleted in this
                    // block.
                    if (filtro.CodigoServico != "")
                    {
                        var programacaoOficinaModulo = new OfiProgramacaoOficinaModulo(DbContext);
                        programacaoOficinaModulo.ExcluirOfiProgramacaoOficina(filtro.Empresa, filtro.Revenda, filtro.Mecanico, filtro.NroOs, filtro.NroSolicitacao, filtro.NroLancamento, transaction);

                        if (revisaoExpressa == "S" && boxDoMecanico.TipoDeBox == "5")
                        {
                            new OfiMecanicoServicoOsModulo(DbContext).ExcluirMecanicoServicoOs(filtro.Empresa, filtro.Revenda, filtro.NroOs, filtro.NroLancamento, filtro.Mecanico, transaction);
                            ExcluiLancamentoCdt(filtro, transaction);
                        }
                        else if (boxDoMecanico.TipoDeBox == "5")
                        {
                            ExcluiLancamentoCdt(filtro, transaction);
                        }
                    }
                }
                else if (marca.VerificaMarca("RENNOTIA") && tipoMarca == "C")
                {
                    var rennotiaMultiplosServicosModulo = new RennotiaMultiplosServicosModulo(DbContext);

                    RennotiaMultiplosServicosBaseModel rennotiaMultiplosServicos = new()
                    {
                        Empresa = filtro.Empresa,
                        Revenda = filtro.Revenda,
                        NroOs = filtro.NroOs,
                        Mecanico = filtro.Mecanico,
                        Servico = filtro.Servico,
                        NroLancamento = filtro.NroLancamento
                    };

                    rennotiaMultiplosServicosModulo.ExcluiRennotiaMultiplosServicos(rennotiaMultiplosServicos, transaction);

                    // Besides the entry's own lançamento, the RENNOTIA multiple-service rows with
                    // lançamento 998 and 999 are also removed for this O.S., mechanic and service.
                    rennotiaMultiplosServicos.NroLancamento = 998;
                    rennotiaMultiplosServicosModulo.ExcluiRennotiaMultiplosServicos(rennotiaMultiplosServicos, transaction);

                    rennotiaMultiplosServicos.NroLancamento = 999;
                    rennotiaMultiplosServicosModulo.ExcluiRennotiaMultiplosServicos(rennotiaMultiplosServicos, transaction);
                }

                // The common deletion runs for every brand after the brand-specific steps.
                ExcluiLancamentoCdt(filtro, transaction);
                // The O.S. keys are passed as strings, as AtualizaDataAlteracaoOS expects.
                new FuncoesGeraisOficinaModulo(DbContext).AtualizaDataAlteracaoOS(filtro.Empresa.ToString(), filtro.Revenda.ToString(), filtro.NroOs.ToString(), transaction);
                DbContext.FazCommit(transaction);
                return true;
            }
            catch (BeltaroException ex)
            {
                DbContext.FazRollback(transaction);
                throw new BeltaroException(ex.Message, "", httpCode: ex.GetStatusCode());
            }
        }
        /// <summary>
        /// Refuses deletion when the service type is already at the cashier or invoiced. When
        /// request-based O.S. closing applies, the request must still have SituacaoNf 'A'.
        /// </summary>
        public void VerificaExcluirFrenteCaixaFaturada(ExcluirManutencaoCdtMecanicoModel filtro)
        {
            // The cashier check needs both an O.S. and a lançamento number; otherwise it is
            // skipped.
            if (filtro.NroOs > 0 && filtro.NroLancamento > 0)
            {
                var verificaOs = new OfiCdtModulo().VerificaOsFrenteCaixaFaturada(filtro.Empresa, filtro.Revenda, filtro.NroOs, filtro.NroLancamento);

                if (verificaOs == true)
                {
                    throw new BeltaroException("Tipo de serviço já enviado para o frente de caixa");
                }
            }

            // The request-level check applies only when EncerrarOsPorSolicitacaoScania returns
            // true and the ENCERRAR_OS_POR_SOLICITACAO parameter is "S". It also needs a contact
            // and a request number greater than zero.
            if (funcoesGerais.EncerrarOsPorSolicitacaoScania(filtro.Empresa, filtro.Revenda) && ofiParametroModulo.ObterParametroOficina(filtro.Empresa, filtro.Revenda, "ENCERRAR_OS_POR_SOLICITACAO") == "S")
            {
                var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();

                var contato = ofiOrdemServicoModulo.ObterContato(filtro.Empresa, filtro.Revenda, filtro.NroOs);

                if (contato > 0 && filtro.NroSolicitacao > 0)
                {
                    var solicitacao = new OfiSolicitacaoModulo().ObterOfiSolicitacao(filtro.Empresa, filtro.Revenda, contato, filtro.NroSolicitacao);

                    if (solicitacao.SituacaoNf != 'A')
                    {
                        throw new BeltaroException("Solicitação já está no Frente de Caixa ou Faturada, lançamento não pode ser excluído.");
                    }
                }
            }
        }
        /// <summary>
        /// For "TOYO" only, the mechanic's box and the O.S.'s express-review status must match.
        /// Every other brand returns at once.
        /// </summary>
        public void VerificaExcluirRevisaoExpressa(ExcluirManutencaoCdtMecanicoModel filtro)
        {
            var marca = new GerRevendaModulo().ObterMarca(filtro.Empresa, filtro.Revenda, default);
            if (!marca.VerificaMarca("TOYO")) return;

            var boxDoMecanico = new OfiBoxModulo().VerificaBoxCdt(filtro.Empresa, filtro.Revenda, filtro.Mecanico);
            var revisaoExpressa = new OfiSolicitacaoModulo().VerificaRevisaoExpressa(filtro.Empresa, filtro.Revenda, filtro.NroOs);

            // The two throws cover the two mismatches: an express review outside a type "5" box,
            // and a type "5" box used for anything else.
            if (revisaoExpressa == "S" && boxDoMecanico.TipoDeBox != "5")
            {
                throw new BeltaroException("Mecânico não está cadastrado em um Box de Revisão Expressa.");
            }

            if (revisaoExpressa != "S" && boxDoMecanico.TipoDeBox == "5")
            {
                throw new BeltaroException("Mecânico cadastrado em Box de Revisão Expressa, só pode ser lançado serviço de Revisão Expressa.");
            }
        }
        /// <summary>
        /// Deletes one CDT row (mechanic, start, sequence). If no other CDT remains for its O.S.
        /// lançamento, it also removes that lançamento's mechanic link, schedule entry, O.S.
        /// service and requested service.
        /// </summary>
        public void ExcluiLancamentoCdt(ExcluirManutencaoCdtMecanicoModel filtro, IDbTransaction transaction)
        {
            var ofiCdtModulo = new OfiCdtModulo(DbContext);
            var ofiServicoOSModulo = new OfiServicoOSModulo(DbContext);
            // The service link is read before the CDT is deleted, because the cascade below needs
            // the O.S., lançamento, contact and request numbers.
            var cdtLancamento = ofiServicoOSModulo.ObterOfiServicoOsCdt(filtro.Empresa, filtro.Revenda, filtro.Mecanico, filtro.DataCdt, filtro.Sequencia, transaction);

            var ofCdt = new OfiCdtModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                Mecanico = filtro.Mecanico,
                Sequencia = filtro.Sequencia,
                DataInicio = filtro.DataCdt,
            };

            ofiCdtModulo.ExcluiCdt(ofCdt, transaction);

            // The cascade needs a link with positive O.S. and lançamento numbers, a situation
            // other than "N", and no remaining CDT for that lançamento according to
            // VerificaLancamentoServico.
            if (cdtLancamento != null && cdtLancamento.NroOS > 0 && cdtLancamento.NroLancamento > 0 && cdtLancamento.Situacao != "N" && !ofiCdtModulo.VerificaLancamentoServico(filtro.Empresa, filtro.Revenda, cdtLancamento.NroOS, cdtLancamento.NroLancamento, transaction))
            {                
                new OfiMecanicoServicoOsModulo(DbContext).ExcluirMecanicoServicoOs(filtro.Empresa, filtro.Revenda, cdtLancamento.NroOS, cdtLancamento.NroLancamento, filtro.Mecanico, transaction);

                new OfiProgramacaoOficinaModulo(DbContext).ExcluirOfiProgramacaoOficina(filtro.Empresa, filtro.Revenda, filtro.Mecanico, filtro.NroOs, filtro.NroSolicitacao, filtro.NroLancamento, transaction);

                var servicoSolicitado = new OfiServicoSolicitadoModel
                {
                    Empresa = filtro.Empresa,
                    Revenda = filtro.Revenda,
                    Contato = cdtLancamento.Contato,
                    NroSolicitacao = cdtLancamento.NroSolicitacao,
                    NroLancamento = cdtLancamento.NroLancamento
                };

                var servicoOsKeyModel = new OfiServicoOsBaseModel
                {
                    Empresa = cdtLancamento.Empresa,
                    Revenda = cdtLancamento.Revenda,
                    NroOs = cdtLancamento.NroOS,
                    NroLancamento = cdtLancamento.NroLancamento
                };

                // The O.S. service row is deleted before the requested-service row, both inside
                // the caller's transaction.
                ofiServicoOSModulo.ExcluiServicoOs(servicoOsKeyModel, transaction);

                new OfiServicoSolicitadoModulo(DbContext).DeletaOfiServicoSolicitado(servicoSolicitado, transaction);
            }
        }
        #endregion

        #region Grava Lançamento
        /// <summary>
        /// Runs the same checks as GravaLancamento without writing anything, then asks for
        /// confirmation.
        /// </summary>
        public BeltaroDialogConfirmationModel ValidaGravaLancamento(GravaCdtMecanicoModel filtro)
        {
            VerificaGravaLancamento(filtro);

            return ConfiguracoesComunsDeDialogo.PerguntaSimNao("Confirma gravação?");
        }
        /// <summary>
        /// Writes the entry after rerunning VerificaGravaLancamento, so a direct call without
        /// ValidaGravaLancamento is still checked. Afterwards it may ask whether to continue with
        /// services, then sends the start SMS, adjusts the workshop schedule and apportions real
        /// hours.
        /// </summary>
        public BeltaroDialogConfirmationModel GravaLancamento(GravaCdtMecanicoModel filtro)
        {
            VerificaGravaLancamento(filtro);

            try
            {
                var retorno = new BeltaroDialogConfirmationModel();

                var funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo();
                // The sequence is kept only when an existing lançamento is edited without
                // continuing to the next service. For example, Lancamento 5, SegueServico false
                // and Sequencia 2 give 2; a new entry or a continuation gives 0.
                var nroLancamento = filtro.Lancamento > 0 && filtro.SegueServico == false ? (filtro.Sequencia ?? 0) : 0;
                // Including (' ') and option 'I' write an empty situation; other options pass the
                // situation from the screen.
                var situacao = filtro.Opcao is not (' ' or 'I') ? filtro.Situacao : "";

                // VerificaGravaLancamento has already required a start time, so .Value is read
                // directly. The end may be null, and for option 'L' it is the current clock time
                // truncated to minutes.
                var dataInicio = RetornaData(filtro.Data, filtro.HoraInicial, filtro.HoraInicialCentesimal).Value;
                var dataFim = RetornaData(filtro.Data, filtro.HoraFinal, filtro.HoraFinalCentesimal, filtro.Opcao);

                var mecanico = ofiMecanicoModulo.ObterOfiMecanico(filtro.Empresa, filtro.Revenda, filtro.Mecanico)!;

                // Closing ('F') or ending the running service ('L') changes the service only when
                // not continuing to the next one. Option 'A' forces the change below.
                var alteraServico = (filtro.Opcao is 'F' or 'L') && filtro.SegueServico == false;

                var confirmaAlteracoes = ValidaCamposGravar(filtro);

                // On edit, the service is written again only when the selected service differs
                // from the one in the grid, and the machine-time mark is cleared.
                if (filtro.Opcao == 'A')
                {
                    confirmaAlteracoes.GravarServico = filtro.Servico != filtro.ServicoGrid;
                    confirmaAlteracoes.HoraMaquina = "";
                    alteraServico = true;
                }

                // For Selrozo, an extra CDT is written for the box's mechanic that
                // ValidaRevisaoExpressao returns, before the entry for the selected mechanic. It
                // throws if the box rules do not match.
                if (new GerRevendaModulo().ObterMarca(filtro.Empresa, filtro.Revenda, default).VerificaMarca("TOYO")
                    && filtro.NroOs > 0
                    && filtro.Servico > 0)
                {
                    // Apart from Mecanico, which comes from the box through
                    // ValidaRevisaoExpressao, and the unconditional Servico.Value, this record
                    // matches cdtGld below.
                    var cdt = new GravaCdtModel
                    {
                        Empresa = filtro.Empresa,
                        Revenda = filtro.Revenda,
                        Mecanico = ValidaRevisaoExpressao(filtro.Empresa, filtro.Revenda, filtro.Mecanico, filtro.NroOs.Value, filtro.Servico.Value),
                        Sequencia = nroLancamento,
                        NroOs = filtro.NroOs ?? 0,
                        NroSolicitacao = filtro.NroSolicitacao ?? 1,
                        NroLancamento = confirmaAlteracoes.NroLancamento,
                        SecaoOficina = mecanico.SecaoOficina,
                        Servico = filtro.Servico.Value,
                        ExecutadoSecao = filtro.Secao ?? 0,
                        HoraReal = filtro.HoraReal,
                        HoraPadrao = filtro.Tpr ?? 0,
                        HoraCobrada = filtro.HoraCobrada ?? 0,
                        ValorUnitario = filtro.Valor ?? 0,
                        TipoServico = filtro.TipoServico,
                        TipoHora = filtro.TipoHora.ToString(),
                        HoraMaquina = confirmaAlteracoes.HoraMaquina,
                        Situacao = situacao,
                        Descricao = filtro.Descricao,
                        ObsMecanico = filtro.Observacao,
                        DataInicio = dataInicio,
                        DataEncerramento = dataFim,
                        GravarServico = confirmaAlteracoes.GravarServico,
                        AlterarServico = alteraServico,
                        SegueServico = filtro.SegueServico,
                        ManterAberto = filtro.ManterAberto == 'S'
                    };

                    funcoesGeraisOficinaModulo.GravaCdt(cdt);
                }

                var cdtGld = new GravaCdtModel
                {
                    Empresa = filtro.Empresa,
                    Revenda = filtro.Revenda,
                    Mecanico = filtro.Mecanico,
                    Sequencia = nroLancamento,
                    NroOs = filtro.NroOs ?? 0,
                    NroSolicitacao = filtro.NroSolicitacao ?? 1,
                    NroLancamento = confirmaAlteracoes.NroLancamento,
                    SecaoOficina = mecanico.SecaoOficina,
                    Servico = filtro.Servico ?? 0,
                    ExecutadoSecao = filtro.Secao ?? 0,
                    HoraReal = filtro.HoraReal,
                    HoraPadrao = filtro.Tpr ?? 0,
                    HoraCobrada = filtro.HoraCobrada ?? 0,
                    ValorUnitario = filtro.Valor ?? 0,
                    TipoServico = filtro.TipoServico,
                    TipoHora = filtro.TipoHora.ToString(),
                    HoraMaquina = confirmaAlteracoes.HoraMaquina,
                    Situacao = situacao,
                    Descricao = filtro.Descricao,
                    ObsMecanico = filtro.Observacao,
                    DataInicio = dataInicio,
                    DataEncerramento = dataFim,
                    GravarServico = confirmaAlteracoes.GravarServico,
                    AlterarServico = alteraServico,
                    SegueServico = filtro.SegueServico,
                    ManterAberto = filtro.ManterAberto == 'S'
                };
                funcoesGeraisOficinaModulo.GravaCdt(cdtGld);

                // The continue prompt needs permission 50, an O.S., a call from the screen (not
                // ChamadaExterna), and an option other than 'A' or 'L'. When these do not all
                // hold, an empty confirmation model is returned.
                if (funcoesGerais.PermissaoFuncao(filtro.Usuario, 50) && 
                    filtro.Opcao != 'A' &&
                    filtro.NroOs > 0 && 
                    filtro.ChamadaExterna == false && 
                    filtro.Opcao != 'L')
                {
                    retorno = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Segue com serviços ?");
                }

                // Lançamento 1 is passed to both follow-up steps, whatever lançamento was written.
                EnviarSms(filtro.Empresa, filtro.Revenda, filtro.Usuario, filtro.NroOs, 1, filtro.TipoServico, filtro.ChamadaExterna);

                AjustaProgramacaoOficina(filtro.Empresa, filtro.Revenda, filtro.NroOs, 1, dataFim, filtro.ManterAberto == 'S', filtro.ChamadaExterna);

                GravaRateioHoraReal(filtro);

                return retorno;
            }
            catch (BeltaroException ex)
            {
                throw new BeltaroException(ex.Message, "", httpCode: ex.GetStatusCode());
            }
        }

        /// <summary>
        /// Locks the O.S. and hour-type fields when the user continues with the next service. The
        /// service type is locked only when TIPO_SERVICO_UNICO is "S"; otherwise its flags stay
        /// null.
        /// </summary>
        public BloqueiaCamposSegueServicosCdtMecanico BloqueiaCamposSegueServicos(InicializaManutencaoCdtMecanicoModel filtro)
        {
            var parametroCdt = ofiParametroCDTModulo.GetParametroCDT(filtro.Empresa, filtro.Revenda);
            var tipoServicoUnico = ofiParametroModulo.ObterParametroOficina(filtro.Empresa, filtro.Revenda, "TIPO_SERVICO_UNICO");

            bool? tipoHoraInicialCentesimal = null;
            bool? permiteEditarHoraInicialCentesimal = null;

            bool? tipoHoraInicial = null;
            bool? permiteEditarHoraInicial = null;

            // Only the active hour format gets flags; the other pair stays null. Read-only here
            // means the user lacks function 239 and HoraIniFim is "N".
            if (parametroCdt.HoraCentesimal == "S")
            {
                tipoHoraInicialCentesimal = false;
                permiteEditarHoraInicialCentesimal = !funcoesGerais.PermissaoFuncao(filtro.Usuario, 239) && parametroCdt.HoraIniFim == "N";
            }
            else
            {
                tipoHoraInicial = false;
                permiteEditarHoraInicial = !funcoesGerais.PermissaoFuncao(filtro.Usuario, 239) && parametroCdt.HoraIniFim == "N";
            }

            var model = new BloqueiaCamposSegueServicosCdtMecanico
            {
                NroOsTab = false,
                NroOsLeitura = true,

                TipoServicoTab = tipoServicoUnico == "S" ? false : null,
                TipoServicoLeitura = tipoServicoUnico == "S" ? true : null,

                HoraCentesimalTab = tipoHoraInicialCentesimal,
                HoraCentesimalLeitura = permiteEditarHoraInicialCentesimal,

                HoraTab = tipoHoraInicial,
                HoraLeitura = permiteEditarHoraInicial,

                TipoHoraTab = false,
                TipoHoraLeitura = true
            };

            return model;
        }
        /// <summary>
        /// The value field is unlocked only for a registered service whose AcrescimoDesconto is
        /// 'N'. An unknown service returns false.
        /// </summary>
        public bool LiberaCampoValor(OfiServicoMaoDeObraModeloServicoModel filtro)
        {
            var servico = new OfiServicoModulo().Obter(filtro.Empresa, filtro.MaoDeObra, filtro.ModeloServico);
            return servico != null && (int?)servico.AcrescimoDesconto == 'N';
        }
        /// <summary>
        /// Refuses a value that differs from the one the service or price policy dictates, and
        /// returns true otherwise.
        /// </summary>
        public bool ValidaValor(ValidaValorCdtMecanicoModel filtro)
        {
            var valor = decimal.Zero;

            var servicoObtido = new OfiServicoModulo().Obter(filtro.Empresa, filtro.MaoDeObra, filtro.ModeloServico);
            // A positive unit value on the service takes priority. For example, 85 there means the
            // entered value must be 85, whatever the policy says.
            if (servicoObtido.ValorUnitario > decimal.Zero)
            {
                valor = servicoObtido.ValorUnitario;
            }
            else
            {
                var tipoServicoOs = new OfiTipoServicoModulo().GetOfiTipoServico(filtro.Empresa, filtro.Revenda, filtro.TipoServico);

                var resultado = new OfiPoliticaPrecoModulo().PoliticaPrecoNroOs(filtro.Empresa, filtro.Revenda, filtro.NroOs);
                if (resultado != null)
                {
                    // Without a unit value the O.S. price policy is used by type: "E" public, "G"
                    // warranty, "I" internal, "R" review. Any other type keeps 0, and no policy at
                    // all also leaves 0.
                    valor = tipoServicoOs.TipoServicoOS switch
                    {
                        "E" => resultado.PrcPublico!.Value,
                        "G" => resultado.PrcGarantia!.Value,
                        "I" => resultado.PrcInterno!.Value,
                        "R" => resultado.PrcRevisao!.Value,
                        _ => valor
                    };

                    var marca = new GerRevendaModulo().ObterMarca(filtro.Empresa, filtro.Revenda, default);
                    // For "SCA", or for any type "C" service, the warranty price replaces the one
                    // picked by type.
                    if (marca.VerificaMarca("SCA") || tipoServicoOs.TipoServicoOS == "C")
                    {
                        valor = resultado.PrcGarantia!.Value;
                    }
                }
            }

            // For example, unit value 0, type "I", PrcInterno 120 and an entered 150 make
            // CompareValue non-zero, so this throws.
            if (valor.CompareValue(filtro.Valor) != 0)
            {
                throw new BeltaroException("Este serviço não permite alteração do valor.");
            }

            return true;
        }
        /// <summary>
        /// Looks up a service from labour and model codes and returns its description, standard
        /// time, the mechanic's section, the hours to charge and the price.
        /// </summary>
        public RetornoMaoDeObraCdtMecanicoModel ValidaMaodeobra(BuscaOfiServicoModel pFiltro) 
        {
            var modeloDeServico = "";
            var marca = new GerRevendaModulo().ObterMarca(pFiltro.Empresa, pFiltro.Revenda, default);

            // For "GM", the engineering detail from the chassis's follow-up record replaces the
            // model code. This needs a non-empty detail, a model whose brand is "GM" and the
            // service-detail parameter "S"; otherwise the model stays empty.
            if (marca.VerificaMarca("GM"))
            {
                var filtroFicha = new ObterFichaSeguimentoRequest { Chassi = pFiltro.Chassi };
                var fichaSeguimento = new OfiFichaSeguimentoModulo().ObterFichaSeguimento(filtroFicha);
                var existeMarcaDoModelo = new VeiModeloModulo().ObtemMarcaDoModelo(pFiltro.Empresa, pFiltro.ModeloServico) == "GM";
                var utilizaParametroSvcDetEng = new GmcParametroModulo().VerificaServicoDetalhamentoEngenharia(pFiltro.Empresa, pFiltro.Revenda) == "S";

                if (fichaSeguimento != null && fichaSeguimento.DetalhamentoEngenharia != "" && existeMarcaDoModelo && utilizaParametroSvcDetEng)
                {
                    modeloDeServico = fichaSeguimento.DetalhamentoEngenharia;
                }
            }

            // The "S" argument and the optional model code go to VerificaServico unchanged. A null
            // result means the service is not registered.
            var resultado = new OfiServicoModulo().VerificaServico(pFiltro, "S", modeloDeServico)
                            ?? throw new BeltaroException("Serviço não cadastrado.");

            var tpr = resultado.UnidadeTempo;
            var tipoDeServico = new OfiTipoServicoModulo().RetornaTipoServicoSelecionado(pFiltro.Empresa, pFiltro.Revenda, pFiltro.TipoServico);

            var parametroCdt = ofiParametroCDTModulo.GetParametroCDT(pFiltro.Empresa, pFiltro.Revenda);

            // Warranty services, and "C" services for "SCA", charge the standard time minus
            // ValTPRGar when DiminuirTPRGar is 'S'. For example, UnidadeTempo 3.0 and ValTPRGar
            // 0.5 give HoraCobrada 2.5, while Tpr stays 3.0.
            if ((tipoDeServico == "G" || (tipoDeServico == "C" && marca.VerificaMarca("SCA"))) && parametroCdt.DiminuirTPRGar == 'S')
            {
                tpr -= (decimal)parametroCdt.ValTPRGar!;
            }

            var obterMecanico = ofiMecanicoModulo.BuscaMecanico(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Mecanico);

            // A positive policy from the filter wins. Otherwise POLITICA_PADRAO is parsed with
            // int.Parse, which throws if the parameter is not numeric.
            var politicaPreco = pFiltro.PoliticaPreco is > 0
                                    ? pFiltro.PoliticaPreco
                                    : int.Parse(ofiParametroModulo.ObterParametroOficina(pFiltro.Empresa, pFiltro.Revenda, "POLITICA_PADRAO"));

            var retorno = new RetornoMaoDeObraCdtMecanicoModel
            {
                Servico = resultado.Servico,
                Descricao = resultado.Descricao,
                Tpr = resultado.UnidadeTempo,
                Secao = obterMecanico.SecaoOficina,
                HoraCobrada = tpr,
                Valor = new FuncoesGeraisOficinaModulo().BuscaPrecoServico(pFiltro.Empresa, pFiltro.Revenda, resultado.Servico, (TipoServicoOficinaEnum) tipoDeServico.ToChar(), pPoliticaCodigo: politicaPreco)
            };

            return retorno;
        }

        /// <summary>
        /// Classifies a CDT date as closed ("F") or open ("A") relative to the parameter's last CDT
        /// date. For example, with the last CDT on the 10th, the 9th is "F"; the 11th with no
        /// records is "A"; the 11th with records, or the 10th itself, take the stored situation.
        /// </summary>
        public string SituacaoCdt(int empresa, int revenda, DateTime dataCdt)
        {
            var dataInicio = dataCdt.Date;
            var dataFim = dataCdt.Date.AddDays(1).AddSeconds(-1);

            var contadorCdt = new OfiCdtModulo().VerificaRegistrosCdt(empresa, revenda, dataInicio, dataFim);

            var parametro = ofiParametroCDTModulo.GetParametroCDT(empresa, revenda);

            // The comparison uses the full date-time, not just the date. A null DataUltimoCDT
            // makes both comparisons false, so the stored situation is returned.
            if (dataCdt < parametro.DataUltimoCDT)
                return "F";
            if (dataCdt > parametro.DataUltimoCDT && contadorCdt == 0)
                return "A";

            return parametro.SituacaoUltimoCDT;
        }

        /// <summary>
        /// Returns an int SituacaoCDT value: Aberto or Encerrado from the mechanic's latest
        /// first-sequence entry that day; when there is none, Encerrado or NaoAutorizado from the
        /// parameters. Without a parameter row it returns 0.
        /// </summary>
        public int SituacaoUltimoCdt(int empresa, int revenda, int usuario, int mecanico, DateTime dataCdt)
        {
            var situacao = 0;

            var banco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            var dataInicio = dataCdt.Date;
            var dataFim = dataCdt.Date.AddDays(1).AddSeconds(-1);

            // The inner query picks the latest start of the day among first-sequence rows with
            // normal hours (TIPO_HORA 'N'). The outer query then fetches the row or rows at that
            // exact start.
            var sql = $@" Select	DTA_INICIO DtaInicio, 
		                                DTA_ENCERRAMENTO DtaEncerramento 
                                    From OFI_CDT
                                    Where EMPRESA = :empresa
                                        And REVENDA = :revenda
                                        And MECANICO = :mecanico
                                        And SEQUENCIA = 1
                                        And DTA_INICIO = (Select MAX(DTA_INICIO)
                                                            From OFI_CDT
                                                            Where EMPRESA = :empresa
                                                                And REVENDA = :revenda
                                                                And MECANICO = :mecanico
                                                                And SEQUENCIA = 1
                                                                And DTA_INICIO Between {CNPUtils.DataHoraPSql(dataInicio, banco)} 
                                                                                   And {CNPUtils.DataHoraPSql(dataFim, banco)}
                                                                And TIPO_HORA = 'N') ";

            var ultimoCdt = DbContext.Obter<DatasCdt>(sql, new { empresa, revenda, mecanico });

            // An entry with no closing date counts as an open service.
            if (ultimoCdt is not null)
            {
                situacao = ultimoCdt.DtaEncerramento is null
                            ? (int) SituacaoCDT.Aberto
                            : (int) SituacaoCDT.Encerrado;
            }
            else
            {
                var parametroCdt = ofiParametroCDTModulo.GetParametroCDT(empresa, revenda);
                if (parametroCdt != null)
                {
                    situacao = (int) SituacaoCDT.Encerrado;

                    // With no entry that day, an open last CDT on a different date blocks the
                    // mechanic (NaoAutorizado) unless the user has function 122 and the date lies
                    // before that last CDT.
                    if (parametroCdt.DataUltimoCDT != dataInicio && parametroCdt.SituacaoUltimoCDT == "A")
                    {
                        if (!funcoesGerais.PermissaoFuncao(usuario, 122) || dataInicio > parametroCdt.DataUltimoCDT)
                        {
                            situacao = (int) SituacaoCDT.NaoAutorizado;
                        }
                    }
                }
            }

            return situacao;
        }
        #endregion

        #region Opção L
        /// <summary>
        /// Prepares ending the running service at the current time (option L). It returns the end
        /// time in both formats, the real hours and the keep-open and hour-type defaults.
        /// </summary>
        public FechaServicoAndamentoCdtMecanico ValidaOpcaoL(OpcaoLCdtMecanicoModel filtro)
        {
            if (SituacaoCdt(filtro.Empresa, filtro.Revenda, filtro.Data) == "F" &&
                !funcoesGerais.PermissaoFuncao(filtro.Usuario, 122))
            {
                throw new BeltaroException("Usuário não possui permissão para manutenção em CDT já encerrado. (Função: 122)");
            }

            // Only Aberto continues; a closed day or a missing automatic close stops here.
            var situacao = SituacaoUltimoCdt(filtro.Empresa, filtro.Revenda, filtro.Usuario, filtro.Mecanico, filtro.Data);
            switch (situacao)
            {
                case (int) SituacaoCDT.Encerrado:
                    throw new BeltaroException("Mecânico não possui serviço em andamento.");
                case (int) SituacaoCDT.NaoAutorizado:
                    throw new BeltaroException("O processo de encerramento automático ainda não foi executado.");
            }

            // The end is filtro.Data's day at the current clock time. filtro.Data itself carries
            // the start.
            var dataInicio = filtro.Data.Date + DateTime.Now.TimeOfDay;
            var tipoHora = new OfiHorarioMecanicoModulo().BuscaTipoHora(filtro.Empresa, filtro.Revenda, filtro.Mecanico, filtro.Data) ? 'N' : 'E';

            // For example, a start of 14:00 checked at 13:30 gives an end before the start and is
            // refused.
            if (dataInicio < filtro.Data)
            {
                throw new BeltaroException("Hora final menor que a hora inicial.");
            }

            var ofiCdtModulo = new OfiCdtModulo();
            // As in ValidaDataFinal, the working-hours test runs only when no CDT exists at the
            // start moment.
            if (ofiCdtModulo.ObterDadosCdt(filtro.Empresa, filtro.Revenda, filtro.Mecanico, filtro.Data) == null &&
                !ofiMecanicoModulo.HorarioValidoMecanico(filtro.Empresa, filtro.Revenda, filtro.Mecanico, filtro.Data, dataInicio))
            {
                throw new BeltaroException("Horário não disponível ou fora do expediente do mecânico.");
            }

            // TipoHora is returned only when the screen sent one. ManterAberto is 'N' only when
            // there is an O.S.
            var retorno = new FechaServicoAndamentoCdtMecanico
            {
                HoraFinal = dataInicio.TimeOfDay,
                HoraFinalCentesimal = HoraCentesimal(dataInicio.TimeOfDay),
                HoraReal = new OfiHorarioMecanicoModulo().CalculaHoraReal(filtro.Empresa, filtro.Revenda, filtro.Mecanico, filtro.Data, dataInicio),
                ManterAberto = filtro.NroOs is null ? null : 'N',
                TipoHora = filtro.TipoHora == null ? null : tipoHora
            };

            return retorno;
        }

        /// <summary>
        /// Before including a service (option I), an already open service leads to a confirmation
        /// prompt rather than a refusal. A closed state returns an empty model.
        /// </summary>
        public BeltaroDialogConfirmationModel ValidaOpcaoI(OpcaoICdtMecanicoModel filtro)
        {
            if (SituacaoCdt(filtro.Empresa, filtro.Revenda, filtro.Data) == "F" && !funcoesGerais.PermissaoFuncao(filtro.Usuario, 122))
            {
                throw new BeltaroException("Usuário não possui permissão para manutenção em CDT já encerrado. (Função: 122)");
            }

            var retorno = new BeltaroDialogConfirmationModel();

            var verificaCdt = SituacaoUltimoCdt(filtro.Empresa, filtro.Revenda, filtro.Usuario, filtro.Mecanico, filtro.Data);
            switch (verificaCdt)
            {
                case (int) SituacaoCDT.Aberto:
                    retorno = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Mecânico já possui serviço aberto. Incluir novo serviço ?");
                    break;
                case (int) SituacaoCDT.NaoAutorizado:
                    throw new BeltaroException("O processo de encerramento automático ainda não foi executado.");
            }

            return retorno;
        }
        #endregion

        #region Opção A
        /// <summary>
        /// Allows editing (option A) unless the day is closed and the user lacks function 122, or
        /// the request is already at the cashier or invoiced.
        /// </summary>
        public bool ValidaOpcaoA(OpcaoACdtMecanicoModel filtro)
        {
            if (SituacaoCdt(filtro.Empresa, filtro.Revenda, filtro.Data) == "F" && !funcoesGerais.PermissaoFuncao(filtro.Usuario, 122))
            {                
                throw new BeltaroException("Usuário não possui permissão para manutenção em CDT já encerrado. (Função: 122)");
            }

            // Same request-level rule as VerificaExcluirFrenteCaixaFaturada, but with the editing
            // message.
            if (funcoesGerais.EncerrarOsPorSolicitacaoScania(filtro.Empresa, filtro.Revenda) && ofiParametroModulo.ObterParametroOficina(filtro.Empresa, filtro.Revenda, "ENCERRAR_OS_POR_SOLICITACAO") == "S")
            {
                var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
                var contato = ofiOrdemServicoModulo.ObterContato(filtro.Empresa, filtro.Revenda, filtro.NroOs);

                if (contato > 0 && filtro.NroSolicitacao > 0)
                {
                    var solicitacao = new OfiSolicitacaoModulo().ObterOfiSolicitacao(filtro.Empresa, filtro.Revenda, contato, filtro.NroSolicitacao);

                    if (solicitacao.SituacaoNf != 'A')
                    {
                        throw new BeltaroException("Solicitação já está no Frente de Caixa ou Faturada, lançamento não pode ser alterado.");
                    }
                }
            }

            return true;
        }
        #endregion

        #region Opção F

        /// <summary>
        /// Closing (option F) is allowed only on the first item of a sequence, and on a closed day
        /// only with function 122.
        /// </summary>
        public bool ValidaOpcaoF(OpcaoFCdtMecanicoModel filtro)
        {
            if (SituacaoCdt(filtro.Empresa, filtro.Revenda, filtro.Data) == "F" && !funcoesGerais.PermissaoFuncao(filtro.Usuario, 122))
            {
                throw new BeltaroException("Usuário não possui permissão para manutenção em CDT já encerrado. (Função: 122)");
            }

            if (filtro.Sequencia > 1)
            {
                throw new BeltaroException("Para fechar o lançamento selecione o primeiro serviço da sequência.");
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Shared pre-write checks: a start is always required, an end is required for 'F' and 'L',
        /// option 'I' gets its own checks, and entries with an O.S. get the brand and warranty
        /// checks.
        /// </summary>
        public void VerificaGravaLancamento(GravaCdtMecanicoModel filtro)
        {
            if (filtro.HoraInicial is null && filtro.HoraInicialCentesimal is null)
            {
                throw new BeltaroException("Horário não disponível ou fora do expediente do mecânico.");
            }

            if (filtro.Opcao is 'F' or 'L')
            {
                if (filtro.HoraFinal is null && filtro.HoraFinalCentesimal is null)
                {
                    throw new BeltaroException("Hora final não informada.");
                }
            }

            if (filtro.Opcao == 'I')
            {
                VerificaOpcaoIGravaLancamento(filtro);
            }

            if (filtro.NroOs > 0)
            {
                VerificaGravaLancamentoMarca(filtro);
            }
        }
        /// <summary>
        /// Before including or continuing, asks whether to repeat a service that ExisteServicoNaOs
        /// already finds on the O.S. Otherwise it returns an empty confirmation model.
        /// </summary>
        public BeltaroDialogConfirmationModel ValidaServico(GravaCdtMecanicoModel filtro)
        {
            var retorno = new BeltaroDialogConfirmationModel();

            if (filtro.Opcao == 'I' || filtro.SegueServico)
            {
                if (filtro.NroOs > 0 && filtro.Servico > 0)
                {
                    OfiServicoOSModel ofiServicoOSModel = new()
                    {
                        Empresa = filtro.Empresa,
                        Revenda = filtro.Revenda,
                        NroOS = filtro.NroOs.Value,
                        Servico = filtro.Servico.Value,
                        TipoServico = filtro.TipoServico
                    };

                    if (new OfiServicoOSModulo().ExisteServicoNaOs(ofiServicoOSModel))
                    {
                        retorno = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Este serviço já está lançado na OS. Lançar o serviço novamente na O.S. ?");
                    }
                }
            }

            return retorno;
        }

        /// <summary>
        /// Extra checks for a new entry: the service code and the O.S. must come together, and a
        /// warranty O.S. may hold only one open warranty entry.
        /// </summary>
        public void VerificaOpcaoIGravaLancamento(GravaCdtMecanicoModel filtro)
        {
            var parametroCdt = ofiParametroCDTModulo.GetParametroCDT(filtro.Empresa, filtro.Revenda);

            // With an O.S., both the model and the labour code must be filled.
            if ((filtro.ModeloServico.IsNullOrEmpty() || filtro.MaoDeObra.IsNullOrEmpty()) && filtro.NroOs > 0)
            {
                throw new BeltaroException("Código do serviço não informado.");
            }

            // A null NroOs does not satisfy <= 0, so this check fires only for an explicit zero or
            // negative O.S. number.
            if (!filtro.ModeloServico.IsNullOrEmpty() && !filtro.MaoDeObra.IsNullOrEmpty() && filtro.NroOs <= 0)
            {
                throw new BeltaroException("Número da O.S. não informado.");
            }

            if (filtro.HoraInicial is null && filtro.HoraInicialCentesimal is null)
            {
                throw new BeltaroException("Horário de inicio não informado.");
            }

            // Skipped when continuing with services (SegueServico), so a sequence can follow an
            // open warranty entry.
            if ((int?) parametroCdt.BloquearServicoGarantia == 'S' && filtro.NroOs > 0 && filtro.SegueServico == false)
            {
                OfiTipoServicoBaseModel ofiTipoServicoBaseModel = new()
                {
                    Empresa = filtro.Empresa,
                    Revenda = filtro.Revenda,
                    TipoServico = filtro.TipoServico
                };

                if (new OfiTipoServicoModulo().VerificaTipoServicoGarantia(ofiTipoServicoBaseModel))
                {
                    var ofiCdtModulo = new OfiCdtModulo();
                    if (ofiCdtModulo.VerificaCdtOsGarantia(filtro.Empresa, filtro.Revenda, (int) filtro.NroOs!))
                    {
                        throw new BeltaroException("Já existe um lançamento do tipo Garantia aberto nesta O.S. ");
                    }
                }
            }
        }
        /// <summary>
        /// Brand- and warranty-related checks for entries that have an O.S.
        /// </summary>
        public void VerificaGravaLancamentoMarca(GravaCdtMecanicoModel filtro)
        {
            var parametroCdt = ofiParametroCDTModulo.GetParametroCDT(filtro.Empresa, filtro.Revenda);

            // With this Selrozo parameter set, entries that have an O.S. can only come in from the
            // electronic board, which calls with ChamadaExterna set.
            if (new GerRevendaModulo().ObterMarca(filtro.Empresa, filtro.Revenda, default).VerificaMarca("TOYO") &&
                (int?) parametroCdt.BloquearLctoCDTSemQuadro == 'S' && filtro.ChamadaExterna == false)
            {
                throw new BeltaroException("Apontamento permitido apenas pelo Quadro Eletrônico");
            }

            // The minimum-completion check runs only for screen calls that close the entry: an end
            // time is given and ManterAberto is 'N'.
            if (!filtro.ChamadaExterna 
                && filtro.NroOs > 0 
                && !filtro.TipoServico.IsNullOrEmpty() 
                && (filtro.HoraFinal.HasValue || filtro.HoraFinalCentesimal.HasValue)
                && filtro.ManterAberto == 'N')
            {
                VerificaTempoServicoGarantia(filtro);
            }
        }
        /// <summary>
        /// Refuses to close a warranty service (or "SCA" type "C") whose accumulated work is below
        /// the parameter's minimum percentage of the standard time.
        /// </summary>
        public void VerificaTempoServicoGarantia(GravaCdtMecanicoModel filtro)
        {
            var parametroCdt = ofiParametroCDTModulo.GetParametroCDT(filtro.Empresa, filtro.Revenda);
            var marca = new GerRevendaModulo().ObterMarca(filtro.Empresa, filtro.Revenda, default);
            var dataInicial = filtro.HoraInicial is not null
                                ? filtro.Data.Date + filtro.HoraInicial.Value
                                : filtro.Data.Date + TimeSpan.FromHours((double) filtro.HoraInicialCentesimal!);

            var dataFinal = filtro.HoraFinal is not null
                                ? filtro.Data.Date + filtro.HoraFinal.Value
                                : filtro.Data.Date + TimeSpan.FromHours((double) filtro.HoraFinalCentesimal!);

            var tipoDeServico = new OfiTipoServicoModulo().GetOfiTipoServico(filtro.Empresa, filtro.Revenda, filtro.TipoServico);

            // Only warranty services with a standard time are held to the minimum share, and
            // Scania type "C" (PMS) services along with them.
            if ((filtro.Tpr ?? 0) > 0 && (tipoDeServico.TipoServicoOS == "G" || (tipoDeServico.TipoServicoOS == "C" && marca.VerificaMarca("SCA"))))
            {
                var cdt = new OfiCdtModulo();

                // The time already recorded by VerificaTempoCdt is added to this entry's duration
                // in hours, rounded to two places. For example, 1.5 recorded plus 08:00 to 09:00
                // gives 2.5.
                var minAccTrab = cdt.VerificaTempoCdt(filtro.Empresa, filtro.Revenda, filtro.NroOs!.Value, filtro.Servico!.Value) + Math.Round(((decimal) CNPUtils.MinuteSpan(dataInicial, dataFinal) / 60), 2);
                // Continuing the example with Tpr 5: 2.5 × 100 / 5 = 50%. With PercMinTrabOsGar 60
                // the check below throws.
                var percConc = (minAccTrab * 100) / (decimal) (filtro.Tpr ?? 0);

                if (percConc.CompareValue((decimal) parametroCdt.PercMinTrabOsGar!) == -1)
                {
                    throw new BeltaroException($@"Percentual mínimo de conclusão do serviço em garantia não foi atingido.
Parametrizado [{parametroCdt.PercMinTrabOsGar}] - Concluído [{Math.Round(percConc, 2)}].
Apontamento não pode ser encerrado.");
                }
            }
        }
        /// <summary>
        /// Sends the service-start SMS to the O.S. customer when SMS is in use and the call comes
        /// from the screen.
        /// </summary>
        public void EnviarSms(int empresa, int revenda, int usuario, int? nroOs, int nroLancamento, string tipoServico, bool chamadaExterna)
        {
            if ((nroOs ?? 0) > 0 && funcoesGerais.UsaSMS(empresa, revenda) && !chamadaExterna)
            {
                var servicoOs = new OfiServicoOSModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    NroOS = (int) nroOs!,
                    TipoServico = tipoServico
                };

                var ofiServicoOSModulo = new OfiServicoOSModulo();
                // EnviarSmsInicioServico is asked before NroLancamento is set on the model; the
                // lançamento is added only for the lookup of the launch type.
                if (ofiServicoOSModulo.EnviarSmsInicioServico(servicoOs))
                {
                    servicoOs.NroLancamento = nroLancamento;

                    var tipoLctoOs = ofiServicoOSModulo.BuscaTipoLctoOs(servicoOs);
                    var clienteOs = ofiServicoOSModulo.BuscaClienteOs(empresa, revenda, nroOs!.Value);

                    int qtdCelular = 0, codAreaCelular = 0, nroCelular = 0;

                    // The contact is generated only when there is a launch type and a customer,
                    // SMS is configured for event "I" and that type, and SMSCliente returns true
                    // with a positive area code and number through its ref arguments.
                    if (!string.IsNullOrEmpty(tipoLctoOs) &&
                        clienteOs > 0 &&
                        funcoesGerais.SMSConfigurado(empresa, revenda, "I", tipoLctoOs) &&
                        funcoesGerais.SMSCliente(empresa, revenda, clienteOs, ref qtdCelular, ref codAreaCelular, ref nroCelular) &&
                        codAreaCelular > 0 &&
                        nroCelular > 0)
                    {
                        funcoesGerais.GeraContatoSMS(empresa, revenda, clienteOs, usuario, qtdCelular, codAreaCelular, nroCelular, "I", nroOs.ToString()!, true, tipoLctoOs, nroOs);
                    }
                }
            }
        }

        /// <summary>
        /// Marks the O.S. schedule entry as ended ("E") once a CDT is closed.
        /// </summary>
        public void AjustaProgramacaoOficina(int empresa, int revenda, int? nroOs, int nroLancamento, DateTime? dataFinal, bool manterAberto, bool chamadaExterna)
        {
            // A null end date fails the comparison with MinValue, so an entry without an end never
            // touches the schedule.
            if (manterAberto == false && dataFinal > DateTime.MinValue)
            {
                if ((nroOs ?? 0) > 0 && !chamadaExterna)
                {
                    var programOfic = new OfiProgramacaoOficinaModulo();
                    var programacaoOficina = programOfic.ObterProgramacaoOficina(empresa, revenda, nroOs!.Value, nroLancamento);

                    if (programacaoOficina != null)
                    {
                        var parametroCdt = ofiParametroCDTModulo.GetParametroCDT(empresa, revenda);
                        programacaoOficina.Situacao = "E";

                        if ((int?) parametroCdt.AjustarHorAgendaMec == 'S')
                        {
                            // When AjustarHorAgendaMec is 'S', a planned end after the real end is
                            // pulled back to it; otherwise the planned end becomes null. For
                            // example, planned 17:00 and real 15:30 gives 15:30; planned 14:00
                            // gives null.
                            programacaoOficina.DataEncerramento = programacaoOficina.DataEncerramento > dataFinal ? dataFinal : null;
                        }

                        programOfic.AlterarProgramacaoOficinaCdtMecanico(programacaoOficina);
                    }
                }
            }
        }

        /// <summary>
        /// When an entry with an O.S. is closed and UsaRateioMultServ is "S", spreads real hours
        /// across the mechanic's CDT rows for that O.S. in proportion to standard time.
        /// </summary>
        public void GravaRateioHoraReal(GravaCdtMecanicoModel filtro)
        {
            var parametroCdt = ofiParametroCDTModulo.GetParametroCDT(filtro.Empresa, filtro.Revenda);

            if (filtro.Opcao == 'F' && filtro.NroOs > 0)
            {
                if ((filtro.HoraFinal.HasValue || filtro.HoraFinalCentesimal.HasValue) && parametroCdt.UsaRateioMultServ == "S")
                {
                    var cdt = new OfiCdtModulo();

                    var valorHoraPadrao = 0D;
                    var valorHoraReal = 0D;

                    // Rows are processed in the order ObterListaCdtMecanicoOs returns them. Each
                    // Sequencia 1 row resets the standard and real hours used for the rows that
                    // follow it.
                    var listCdt = cdt.ObterListaCdtMecanicoOs(filtro.Empresa, filtro.Revenda, filtro.Mecanico, filtro.NroOs!.Value);
                    foreach (var cdtItem in listCdt)
                    {
                        if (cdtItem.Sequencia == 1)
                        {
                            var cdtModel = new DadosCdtModel
                            {
                                Empresa = cdtItem.Empresa,
                                Revenda = cdtItem.Revenda,
                                Mecanico = cdtItem.Mecanico,
                                NroOs = cdtItem.NroOs,
                                DataInicio = cdtItem.DataInicio,
                                DataEncerramento = cdtItem.DataEncerramento
                            };

                            valorHoraPadrao = (double) cdt.RetornaHoraPadrao(cdtModel)!.Value;
                            valorHoraReal = (double) cdtItem.HoraReal;
                        }

                        // For example, standard 2 and real 4 from the first row give a row with
                        // HoraReal 1 a share of 1 / 2 × 4 = 2, passed through SimpleRoundTo(2).
                        // The result is stored only when positive.
                        var rateio = ((double) cdtItem.HoraReal / valorHoraPadrao * valorHoraReal).SimpleRoundTo(2);

                        if (rateio > 0)
                        {
                            cdtItem.HoraReal = (decimal) rateio;
                            cdt.AtualizaHoraReal(cdtItem);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same conversion as HoraCentesimal, under another name.
        /// </summary>
        public double RetornaHoraDecimal(TimeSpan hora)
        {
            return HoraCentesimal(hora);
        }

        #region Mostra soma
        /// <summary>
        /// Totals the mechanic's real hours, standard time and charged quantity for the day,
        /// counting only productive service types (TS.PRODUTIVO 'S').
        /// </summary>
        public MostraSomaCdtMecanicoModel MostraSoma(FiltroManutencaoCdtMecanicoModel filtro)
        {
            var banco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";

            var dataInicio = filtro.Data.Date;
            var dataFim = filtro.Data.Date.AddDays(1).AddSeconds(-1);

            // Real hours come from every row when the CDT parameter uses multi-service
            // apportioning, otherwise only from first-sequence rows. Standard time falls back to
            // UNIDADE_TEMPO when HORA_PADRAO is zero or null.
            const string sql = @" SELECT SUM(CASE WHEN OFC.USA_RATEIO_MULT_SERV = 'S' THEN
					                                    CDT.HORA_REAL
					                                    WHEN CDT.SEQUENCIA = 1 THEN
					                                    CDT.HORA_REAL
		                                       END) TotalReal,
                                    SUM(CASE WHEN COALESCE(CDT.HORA_PADRAO, 0) = 0 THEN 
					                                    SRV.UNIDADE_TEMPO
				                                    ELSE CDT.HORA_PADRAO 
	                                    END) TotalTpr,
                                    SUM(SOS.QUANTIDADE) TotalCobrado
                                    FROM OFI_CDT CDT
                                    INNER JOIN OFI_PARAMETRO_CDT OFC ON (OFC.EMPRESA = CDT.EMPRESA 
					                                    AND OFC.REVENDA = CDT.REVENDA)
                                    INNER JOIN OFI_TIPO_SERVICO TS ON (TS.EMPRESA = CDT.EMPRESA
                                                                   AND TS.REVENDA = CDT.REVENDA
                                                                   AND TS.TIPO_SERVICO = CDT.TIPO_SERVICO)
                                    LEFT OUTER JOIN OFI_SERVICO SRV ON (CDT.EMPRESA = SRV.EMPRESA
                                                                    AND CDT.SERVICO = SRV.SERVICO)
                                    LEFT OUTER JOIN OFI_SERVICO_OS SOS ON (SOS.EMPRESA = CDT.EMPRESA
                                                                       AND SOS.REVENDA = CDT.REVENDA
                                                                       AND SOS.NRO_OS  = CDT.NRO_OS
                                                                       AND SOS.NRO_LANCAMENTO = CDT.NRO_LANCAMENTO)
                                    WHERE CDT.EMPRESA = :Empresa
                                      AND CDT.REVENDA = :Revenda
                                      AND CDT.MECANICO = :Mecanico
                                      AND CDT.DTA_INICIO BETWEEN {0} AND {1} 
                                      AND TS.PRODUTIVO = 'S' ";

            // The {0} and {1} placeholders take the day's bounds in the provider's date format, as
            // in MostraCdt.
            var sqlUsarAqui = string.Format(sql, CNPUtils.DataHoraPSql(dataInicio, banco), CNPUtils.DataHoraPSql(dataFim, banco));
            return DbContext.Obter<MostraSomaCdtMecanicoModel>(sqlUsarAqui, filtro);
        }
        #endregion

        /// <summary>
        /// Combines a date with either a clock time or decimal hours. It returns null when neither
        /// is given or the decimal is zero or less; for example, 13.75 gives 13:45 that day.
        /// </summary>
        public DateTime? RetornaData(DateTime data, TimeSpan? dataSpan, double? dataCentesimal, char? opcao = default)
        {
            DateTime? retorno = null;

            // Option 'L' ignores the given time and uses the current hour and minute, with seconds
            // dropped.
            if (opcao == 'L')
            {
                dataSpan = new TimeSpan(DateTime.Now.TimeOfDay.Hours, DateTime.Now.TimeOfDay.Minutes, 0);
            }

            // A null decimal makes dataCentesimal > 0 false, so only a supplied clock time or a
            // positive decimal produces a date.
            if (dataSpan != null || dataCentesimal > 0)
            {
                retorno = dataSpan is not null
                    ? data.Date + dataSpan.Value
                    : data.Date + TimeSpan.FromHours((double) dataCentesimal!);
            }

            return retorno;
        }
        /// <summary>
        /// Checks that the mechanic's box matches the O.S.'s express-review status for the given
        /// service, and returns the box's first mechanic, who receives the extra CDT.
        /// </summary>
        public int ValidaRevisaoExpressao(int empresa, int revenda, int mecanico, int nroOs, int servico)
        {
            var mecanicoBox = new OfiBoxModulo().VerificaBoxCdt(empresa, revenda, mecanico);
            var revisaoExpressa = new OfiSolicitacaoModulo().VerificaRevisaoExpressa(empresa, revenda, nroOs, servico);

            if (mecanicoBox is null)
            {
                throw new BeltaroException("Mecânico não está cadastrado em nenhum Box.");
            }

            if (revisaoExpressa == "S" && mecanicoBox.TipoDeBox != "5")
            {
                throw new BeltaroException("Mecânico não está cadastrado em um Box de Revisão Expressa.");
            }

            if (revisaoExpressa != "S" && mecanicoBox.TipoDeBox == "5")
            {
                throw new BeltaroException("Mecânico cadastrado em Box de Revisão Expressa, só pode ser lançado serviço de Revisão Expressa.");
            }

            // Only the two matching combinations reach this return: an express review in a type "5"
            // box, or neither. The CDT is then recorded for the box's Mecanico1, not for the
            // mechanic who made the entry.
            return (int) mecanicoBox.Mecanico1!;
        }

        /// <summary>
        /// Decides whether the service is written to the O.S., which lançamento number to use, and
        /// how the machine-time mark is stored. External calls keep the values sent in the filter.
        /// </summary>
        public ValidaCamposCdtMecanicoModel ValidaCamposGravar(GravaCdtMecanicoModel filtro)
        {
            var servicoOsModulo = new OfiServicoOSModulo();
            ValidaCamposCdtMecanicoModel retorno = new()
            {
                GravarServico = false,
                NroLancamento = filtro.NroLancamento ?? 0,
                HoraMaquina = filtro.HoraMaquina
            };

            // Only screen calls, when including or continuing with an O.S. and a service, can
            // change the defaults.
            if (filtro.ChamadaExterna == false)
            {
                if (filtro.Opcao == 'I' ||filtro.SegueServico == true)
                {
                    if (filtro.NroOs > 0 && filtro.Servico > 0)
                    {
                        retorno.GravarServico = filtro.GravarServico;

                        // When the service is not to be written again, the existing lançamento
                        // number is looked up on the O.S. through BuscaNroLancamentoO.
                        if (filtro.GravarServico == false)
                        {
                            var servicoOsKeyModel = new OfiServicoOSModel
                            {
                                Empresa = filtro.Empresa,
                                Revenda = filtro.Revenda,
                                NroOS = filtro.NroOs.Value,
                                Servico = filtro.Servico.Value,
                                TipoServico = filtro.TipoServico
                            };

                            retorno.NroLancamento = servicoOsModulo.BuscaNroLancamentoO(servicoOsKeyModel);
                        }

                        // The screen's '*' is stored as "S"; MostraCdt's query turns "S" back into
                        // '*'.
                        if (filtro.HoraMaquina == "*")
                        {
                            retorno.HoraMaquina = "S";
                        }
                    }
                }
            }

            return retorno;
        }
        /// <summary>
        /// Converts a clock time into decimal hours, with minutes rounded to two places and seconds
        /// ignored. For example, 09:20 gives 9 + 0.33 = 9.33 and 00:45 gives 0.75; days in the span
        /// are not counted.
        /// </summary>
        public double HoraCentesimal(TimeSpan hora)
        {
            double hcentesimal = 0;

            if (hora.Hours > 0)
            {
                hcentesimal = hora.Hours;
            }

            if (hora.Minutes > 0)
            {
                hcentesimal += Math.Round((hora.Minutes / 60d), 2);
            }

            return hcentesimal;
        }

    }
}
