/*
 * Builds the printable follow-up report for a single service order. GeraRelatorio creates a fresh
 * dataset, and PopulaDataSet loads the order's follow-up record and hands it to
 * InserirDadosGerais, which flattens it into one header row. The filled dataset is then rendered
 * by RelatoriosModulo under the report name. The dataset field is the only state these steps
 * share, so it must be created before population and is read back only after population ends.
 * Nullable dates become empty text, "S" flags become an "X" mark, and mechanic ids become names
 * through OfiMecanicoModulo; a missing record stops the run with a 412 error before any row is
 * inserted.
 */
namespace MelveLin.Oficina.Modulo
{
    using MelveLin.DTO.Models.Oficina.AcompanhamentoOsZentemexModel;
    using MelveLin.DTO.Models.Oficina.RelatorioAcompanhamentoServicoZentemex;
    using MelveLin.ExceptionManager;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using System;

    /// <summary>
    /// Classe responsavel por chamar a criação do relatorio
    /// </summary>
    public class RelatorioAcompanhamentoServicoZentemexModulo : BaseModulo
    {
        /// <summary>
        /// Nome do Relatorio
        /// </summary>
        private const string NOME_RELATORIO = "RelatorioAcompanhamentoServicoZentemex";

        /// <summary>
        /// Formato de data dd/MM/yyyy
        /// </summary>
        private const string DateFormat = "dd/MM/yyyy";

        /// <summary>
        /// Formato de data HH:mm
        /// </summary>
        private const string TimeFormat = "HH:mm";

        /// <summary>
        /// Dataset do relatório de Acompanhamento (Zentemex)
        /// </summary>
        private RelAcompanhamentoServicoZentemexDS relAcompanhamentoServicoZentemexDS;

        /// <summary>
        /// Inicializa a instancia
        /// </summary>
        public RelatorioAcompanhamentoServicoZentemexModulo(IMelveLinDbContext dbContext = null)
            : base(dbContext)
        {
        }

        /// <summary>
        /// Gera a impressão do relatório de Acompanhamento (Zentemex)
        /// </summary>
        /// <param name="empresa">Identificador da empresa</param>
        /// <param name="revenda">Identificador da revenda</param>
        /// <param name="nroRelatorio">Número do relatório</param>
        /// <returns>Array de bytes como resultado do relatório gerado</returns>
        public byte[] GeraRelatorio(int empresa, int revenda, int nroRelatorio)
        {
            // A new dataset is created on every call, so rows from an earlier report on the same
            // instance are not carried over; it has to exist before PopulaDataSet runs, because
            // InserirDadosGerais writes into this field.
            relAcompanhamentoServicoZentemexDS = new RelAcompanhamentoServicoZentemexDS();

            // If the follow-up record is not found, the exception thrown inside this call ends
            // GeraRelatorio before any rendering is attempted.
            PopulaDataSet(empresa, revenda, nroRelatorio);

            // Rendering receives the same dataset instance that PopulaDataSet just filled,
            // together with the fixed report name that selects the layout.
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, relAcompanhamentoServicoZentemexDS);
        }

        /// <summary>
        /// Popula os DataSets do relatório com os dados necessários
        /// </summary>
        /// <param name="empresa">Identificador da empresa</param>
        /// <param name="revenda">Identificador da revenda</param>
        /// <param name="nroRelatorio">Número do relatório</param>
        private void PopulaDataSet(int empresa, int revenda, int nroRelatorio)
        {
            // The report number is passed on as the OS number of the lookup, so it must identify
            // an existing follow-up record for that empresa and revenda.
            OfiAcompanhamentoOsZentemexModel dadosRelatorio = ObterDadosRelatorio(empresa, revenda, nroRelatorio);   
            // Empresa and revenda are passed again because the mechanic name lookups inside
            // InserirDadosGerais are scoped by them.
            InserirDadosGerais(empresa, revenda, dadosRelatorio);
        }

        /// <summary>
        /// Obtem o objeto para a criação do relatório
        /// </summary>
        /// <param name="empresa">Identificador da empresa</param>
        /// <param name="revenda">Identificador da revenda</param>
        /// <param name="nroOs">Número da OS</param>
        /// <returns>Objeto para a criação do relatório</returns>
        private OfiAcompanhamentoOsZentemexModel ObterDadosRelatorio(int empresa, int revenda, int nroOs)
        {
            // The lookup module is built on this module's DbContext, so it reads through the same
            // database context as the rest of the report.
            OfiAcompanhamentoOsZentemexModulo ofiAcompanhamentoOsZentemexModulo = new OfiAcompanhamentoOsZentemexModulo(DbContext);

            // A null result is turned into a BeltaroException carrying HTTP status 412, so callers
            // never receive a null model and InserirDadosGerais can dereference it freely.
            return ofiAcompanhamentoOsZentemexModulo.Obter(empresa, revenda, nroOs) ??
                throw new BeltaroException("Dados do serviço não encontrado", httpStatusCode: 412);
        }

        /// <summary>
        /// Inseri os dados gerais no dataset
        /// </summary>
        /// <param name="empresa">Identificador da empresa</param>
        /// <param name="revenda">Identificador da revenda</param>
        /// <param name="dadosRelatorio">Dados necessários para a criação do relatorio</param>
        private void InserirDadosGerais(int empresa, int revenda, OfiAcompanhamentoOsZentemexModel dadosRelatorio)
        {
            // Only the exact text "S" counts as marked, and it prints as "X"; any other value,
            // including null from a null flag, prints as an empty box.
            string MarcarCheckbox(string valor) => valor == "S" ? "X" : "";
            // A null date yields an empty string instead of throwing, and a present date keeps
            // only the day, month and year parts.
            string FormataData(DateTime? data) => data?.ToString(DateFormat) ?? string.Empty;
            // Keeps only hours and minutes on a 24-hour clock, so a time of 14:30 prints as
            // "14:30"; null prints as empty.
            string FormataHora(DateTime? data) => data?.ToString(TimeFormat) ?? string.Empty;

            // A single mechanic module is created and captured by the local function below, so all
            // six name lookups share it and the DbContext.
            OfiMecanicoModulo ofiMecanicoModulo = new OfiMecanicoModulo(DbContext);
            // Each responsible field calls this separately, so one report can make up to six name
            // queries; an empty id skips the query and leaves the field blank.
            string ObterNomeMecanico(int? id)
            {
                if (!id.HasValue)
                {
                    return string.Empty;
                }

                return ofiMecanicoModulo.ObtemNome(empresa, revenda, id.Value);
            }

            // One header row holds the whole report. Hour fields for symptom confirmation are
            // copied unchanged, while each contact timestamp is split into separate date and hour
            // columns. VisitaTecPlataformaItem gains a closing parenthesis only when it has text,
            // so "3" prints as "3)" and an empty or null value stays empty.
            DadosCabecalhoModel model = new()
            {
                NroOs = dadosRelatorio.NroOs,
                ConfSintoma = dadosRelatorio.ConfSintoma,
                ConfSintomaRespTec = ObterNomeMecanico(dadosRelatorio.ConfSintomaRespTec),
                ConfSintomaIniHora = dadosRelatorio.ConfSintomaIniHora,
                ConfSintomaIniData = FormataData(dadosRelatorio.ConfSintomaIniData),
                ConfSintomaFimHora = dadosRelatorio.ConfSintomaFimHora,
                ConfSintomaFimData = FormataData(dadosRelatorio.ConfSintomaFimData),

                AuxTecPlataforma = MarcarCheckbox(dadosRelatorio.AuxTecPlataforma?.ToString()),
                AuxTecPlataformaItem = dadosRelatorio.AuxTecPlataformaItem,
                VisitaTecPlataforma = MarcarCheckbox(dadosRelatorio.VisitaTecPlataforma?.ToString()),
                VisitaTecPlataformaItem = string.IsNullOrEmpty(dadosRelatorio.VisitaTecPlataformaItem) ? string.Empty : dadosRelatorio.VisitaTecPlataformaItem + ")",
                SolicitacaoResp = ObterNomeMecanico(dadosRelatorio.SolicitacaoResp),
                SolicitacaoRespData = FormataData(dadosRelatorio.SolicitacaoRespData),

                Diagnostico1 = dadosRelatorio.Diagnostico1,
                Diagnostico2 = dadosRelatorio.Diagnostico2,
                Diagnostico3 = dadosRelatorio.Diagnostico3,
                Diagnostico4 = dadosRelatorio.Diagnostico4,
                Diagnostico5 = dadosRelatorio.Diagnostico5,
                EmitePesqTecnica = MarcarCheckbox(dadosRelatorio.EmitePesqTecnica?.ToString()),
                EmitePesqTecnicaItem = dadosRelatorio.EmitePesqTecnicaItem,
                Garantia = MarcarCheckbox(dadosRelatorio.Garantia?.ToString()),
                GarantiaItem = dadosRelatorio.GarantiaItem,
                ResulDiagnosticoResp = ObterNomeMecanico(dadosRelatorio.ResulDiagnosticoResp),
                ResulDiagnosticoRespData = FormataData(dadosRelatorio.ResulDiagnosticoRespData),

                ObsDescServ1 = dadosRelatorio.ObsDescServ1,
                ObsDescServ2 = dadosRelatorio.ObsDescServ2,
                ObsDescServ3 = dadosRelatorio.ObsDescServ3,
                ObsDescServ4 = dadosRelatorio.ObsDescServ4,
                ObsDescServ5 = dadosRelatorio.ObsDescServ5,
                ObsServRealizadoResp = ObterNomeMecanico(dadosRelatorio.ObsServRealizadoResp),
                ObsServRealizadoRespData = FormataData(dadosRelatorio.ObsServRealizadoRespData),
                RespControleQualidade = ObterNomeMecanico(dadosRelatorio.RespControleQualidade),
                RespControleQualidadeData = FormataData(dadosRelatorio.RespControleQualidadeData),
                RevisaDocumentacao = MarcarCheckbox(dadosRelatorio.RevisaDocumentacao?.ToString()),
                ConfirmaCondVeiculo = MarcarCheckbox(dadosRelatorio.ConfirmaCondVeiculo?.ToString()),
                LivretePortaLuvas = MarcarCheckbox(dadosRelatorio.LivretePortaLuvas?.ToString()),
                SeparaPecasSubs = MarcarCheckbox(dadosRelatorio.SeparaPecasSubs?.ToString()),

                TelefonaVeiculoPronto = MarcarCheckbox(dadosRelatorio.TelefonaVeiculoPronto?.ToString()),
                ExplicaServico = MarcarCheckbox(dadosRelatorio.ExplicaServico?.ToString()),
                ExplicaCusto = MarcarCheckbox(dadosRelatorio.ExplicaCusto?.ToString()),
                AcompanhaCliente = MarcarCheckbox(dadosRelatorio.AcompanhaCliente?.ToString()),
                MostraPecas = MarcarCheckbox(dadosRelatorio.MostraPecas?.ToString()),
                RetiraCapa = MarcarCheckbox(dadosRelatorio.RetiraCapa?.ToString()),

                PrimeiroContatoData = FormataData(dadosRelatorio.PrimeiroContato),
                PrimeiroContatoHora = FormataHora(dadosRelatorio.PrimeiroContato),
                SegundoContatoData = FormataData(dadosRelatorio.SegundoContato),
                SegundoContatoHora = FormataHora(dadosRelatorio.SegundoContato),

                ResultadoEntrega = dadosRelatorio.ResultadoEntrega,
                RespResultado = ObterNomeMecanico(dadosRelatorio.RespResultado),
                DataResultado = FormataData(dadosRelatorio.DataResultado),
            };

            // The single model becomes the only row of the DadosGerais table, which the report
            // layout reads as its general data.
            GerenciadorDataSet.Insere(relAcompanhamentoServicoZentemexDS.DadosGerais, model);
        }
    }
}
