/*
 * Produces a PDF for one stored report, identified by empresa, revenda and report number.
 * GeraRelatorio creates a fresh typed DataSet and PopulaDataSet fills it. The header row is built
 * from the report record, with names, machine model, brand and logo looked up through other
 * modules. Three detail tables are then filled by the same key: applied parts, parts to request
 * and services performed. All fill methods write into the shared relImprOsDS field, so it must be
 * created before any of them runs, and the filled DataSet is passed to RelatoriosModulo for
 * rendering.
 */
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.RelatorioImprOs;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Model;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using System;
using System.Data;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public class RelatorioImprOsModulo : BaseModulo
    {
        private const string NOME_RELATORIO = "RelatorioImprOs";

        /// <summary>
        /// DataSet that every Inserir method writes into; GeraRelatorio reassigns it, so two calls
        /// running at once on one instance would share it.
        /// </summary>
        RelImprOsDS relImprOsDS;
        public RelatorioImprOsModulo(IMelveLinDbContext dbContext = null) : base(dbContext) { }

        public byte[] GeraRelatorio(int empresa, int revenda, int nroRelatorio)
        {
            // A new DataSet on each call keeps rows from a previously generated report out of this
            // one.
            relImprOsDS = new RelImprOsDS();

            PopulaDataSet(empresa, revenda, nroRelatorio);

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, relImprOsDS, false, RenderType.Pdf);
        }

        private void PopulaDataSet(int empresa, int revenda, int nroRelatorio)
        {
            // The report record is fetched first; if it does not exist the 412 exception stops
            // generation before any table is filled.
            var dadosRelatorio = ObterDadosRelatorio(empresa, revenda, nroRelatorio);

            InserirDadosCabecalho(empresa, revenda, dadosRelatorio);
            // The detail tables are queried by empresa, revenda and nroRelatorio directly, not
            // through the header record, and an empty result simply inserts no rows.
            InserirPecasAplicadas(empresa, revenda, nroRelatorio);
            InserirPecasASolicitar(empresa, revenda, nroRelatorio);
            InserirServicosRealizados(empresa, revenda, nroRelatorio);
        }

        private OfiRelatorioVisitaCrudModel ObterDadosRelatorio(int empresa, int revenda, int nroRelatorio)
        {
            var ofiRelatorioVisitaModulo = new OfiRelatorioVisitaModulo(DbContext);
            OfiRelatorioVisitaBaseModel ofiRelatorioVisitaBaseModel = new OfiRelatorioVisitaBaseModel() { Empresa = empresa, Revenda = revenda, NroRelatorio = nroRelatorio };

            // A missing record becomes a BeltaroException with HTTP 412 instead of a null that
            // would fail later in the header code.
            return ofiRelatorioVisitaModulo.ObterRegistroOfiRelatorioVisitaCrud(ofiRelatorioVisitaBaseModel) ?? throw new BeltaroException("Dados do relatório não encontrados", httpCode: 412);
        }

        private void InserirDadosModelo(ref DadosCabecalhoModel dadosCabecalho, int empresa, int revenda, OfiRelatorioVisitaCrudModel dadosRelatorio)
        {
            var gerRevendaModulo = new GerRevendaModulo(DbContext);
            var ofiMecanicoModulo = new OfiMecanicoModulo(DbContext);
            var veiFamiliaModulo = new VeiFamiliaModulo(DbContext);

            // Mecanico is only looked up when the report has one; otherwise the header keeps its
            // default value.
            if (dadosRelatorio.Mecanico.HasValue)
            {
                dadosCabecalho.Mecanico = ofiMecanicoModulo.ObtemNome(empresa, revenda, dadosRelatorio.Mecanico.Value);
            }

            ObterDadosModeloModel dadosModelo = null;

            // The OS number takes precedence: the chassis lookup is used only when the report has
            // no OS, and an empty or null chassis means no model lookup at all.
            if (dadosRelatorio.NroOs.HasValue)
            {
                dadosModelo = ObterDadosModelo(empresa, revenda, dadosRelatorio.NroOs.Value);
            }
            else if (!string.IsNullOrEmpty(dadosRelatorio.Chassi))
            {
                dadosModelo = ObterDadosModelo(dadosRelatorio.Chassi);
            }

            // A null dadosModelo covers both no key and a query that found nothing; in that case
            // MaquinaModelo stays unset and the brand falls back to the revenda's brand name.
            if (dadosModelo != null)
            {
                dadosCabecalho.MaquinaModelo = dadosModelo.Modelo;

                var familias = veiFamiliaModulo.ObterFamiliaMarcaWebMotors(new ObterFamiliaMarcaWebMotorsRequestModel
                {
                    Empresa = empresa,
                    Familia = dadosModelo.Famila
                });
                // When a model was found but the family lookup yields nothing, MaquinaMarca stays
                // unset; there is no fallback to the revenda brand on this path.
                if (familias.IsAny())
                {
                    dadosCabecalho.MaquinaMarca = familias[0].NomeMarca;
                }
            }
            else
            {
                dadosCabecalho.MaquinaMarca = gerRevendaModulo.ObterNomeMarca(empresa, revenda);
            }
        }

        private void InserirLogo(ref DadosCabecalhoModel dadosCabecalho, int empresa, int revenda)
        {
            OfiParametroModulo ofiParametroModulo = new OfiParametroModulo(DbContext);
            var ofiParamRevenda = ofiParametroModulo.ObterRegistroOfiParametro(empresa, revenda);
            // Without a parameter record Logo keeps its default; with a record but no stored logo
            // it becomes an empty byte array.
            if (ofiParamRevenda != null)
            {
                dadosCabecalho.Logo = ofiParamRevenda.LogoRelatorioVisita ?? Array.Empty<byte>();
            }
            
        }

        private void InserirDemaisDados(ref DadosCabecalhoModel dadosCabecalho, OfiRelatorioVisitaCrudModel dadosRelatorio)
        {
            dadosCabecalho.MaquinaSerie = dadosRelatorio.Chassi;
            dadosCabecalho.MaquinaHorimetro = dadosRelatorio.Kilometragem;

            dadosCabecalho.MotorMarca = dadosRelatorio.MarcaMotor;
            dadosCabecalho.MotorModelo = dadosRelatorio.ModeloMotor;
            dadosCabecalho.MotorSerie = dadosRelatorio.SerieMotor;
            dadosCabecalho.MotorHorimetro = dadosRelatorio.KmMotor;


            // Only 'S' or 'N' are passed through as one-character strings; any other character,
            // for example a blank ' ', becomes an empty string. The same rule applies to the three
            // flags below.
            dadosCabecalho.RetiradaLeituraMatris = dadosRelatorio.RetiradaLeituraMatris == 'S' || dadosRelatorio.RetiradaLeituraMatris == 'N' ? dadosRelatorio.RetiradaLeituraMatris.ToString() : string.Empty;
            dadosCabecalho.ObsLeituraMatris = dadosRelatorio.ObsLeituraMatris;

            dadosCabecalho.InterpretadoLeituraMatris = dadosRelatorio.InterpretadoLeituraMatris == 'S' || dadosRelatorio.InterpretadoLeituraMatris == 'N' ? dadosRelatorio.InterpretadoLeituraMatris.ToString() : string.Empty;
            dadosCabecalho.DetalheLeituraMatris = dadosRelatorio.DetalheLeituraMatris;

            dadosCabecalho.EnviaLeituraMatrisCliente = dadosRelatorio.EnviaLeituraMatrisCliente == 'S' || dadosRelatorio.EnviaLeituraMatrisCliente == 'N' ? dadosRelatorio.EnviaLeituraMatrisCliente.ToString() : string.Empty;
            dadosCabecalho.ObsEnvioLeitura = dadosRelatorio.ObsEnvioLeitura;

            dadosCabecalho.AnaliseOleo = dadosRelatorio.AnaliseOleo == 'S' || dadosRelatorio.AnaliseOleo == 'N' ? dadosRelatorio.AnaliseOleo.ToString() : string.Empty;
            dadosCabecalho.DetalheAnaliseOleo = dadosRelatorio.DetalheAnaliseOleo;

            dadosCabecalho.HoraTrabalhada = dadosRelatorio.HoraTrabalhada;
            // The source names differ from the header names here: HoraDeslocamento feeds
            // TempoDeslocamento and Distancia feeds KmPercorrida.
            dadosCabecalho.TempoDeslocamento = dadosRelatorio.HoraDeslocamento;
            dadosCabecalho.KmPercorrida = dadosRelatorio.Distancia;
            dadosCabecalho.DtaAprovacao = dadosRelatorio.DtaAprovacao;
        }

        private void InserirDadosCabecalho(int empresa, int revenda, OfiRelatorioVisitaCrudModel dadosRelatorio)
        {
            // A report without an OS shows NroOs as 0 in the header.
            var dadosCabecalho = new DadosCabecalhoModel() { NroRelatorio = dadosRelatorio.NroRelatorio, NroOs = dadosRelatorio.NroOs ?? 0 };
            var gerRevendaModulo = new GerRevendaModulo(DbContext);

            string nomeEmpresa = gerRevendaModulo.RetornaRazaoSocial(empresa, revenda)!;
            dadosCabecalho.NomeEmpresa = nomeEmpresa;

            var fatClienteModulo = new FatClienteModulo(DbContext);
            string nomeCliente = fatClienteModulo.ObterClienteNome(dadosRelatorio.Cliente)!;
            // Owner text combines client code and name, so client 123 named "Ana" gives "123 -
            // Ana".
            dadosCabecalho.Proprietario = $"{dadosRelatorio.Cliente} - {nomeCliente}";
            dadosCabecalho.Cidade = dadosRelatorio.Municipio;
            dadosCabecalho.LocalInspecao = dadosRelatorio.LocalInspecao;
            dadosCabecalho.ContatoCliente = dadosRelatorio.ContatoCliente;

            // These three helpers fill separate fields of the same header object, and all must
            // finish before the single row is inserted below, since Insere receives the header as
            // it stands at that point.
            InserirDadosModelo(ref dadosCabecalho, empresa, revenda, dadosRelatorio);
            InserirDemaisDados(ref dadosCabecalho, dadosRelatorio);
            InserirLogo(ref dadosCabecalho, empresa, revenda);

            // The header table receives exactly one row per generated report.
            GerenciadorDataSet.Insere(relImprOsDS.DadosCabecalho, dadosCabecalho);
        }

        private void InserirServicosRealizados(int empresa, int revenda, int nroRelatorio)
        {
            var ofiRelatorioVisitaSintomaModulo = new OfiRelatorioVisitaSintomaModulo(DbContext);

            // Select is lazy; the symptom rows are only read and mapped when ToArray runs at the
            // insert.
            var servicosRealizados = ofiRelatorioVisitaSintomaModulo.ObterListaOfiRelatorioVisitaSintoma(empresa, revenda, nroRelatorio)
                                                                    .Select(x => new ServicosRealizadosModel
                                                                    {
                                                                        Sintoma = x.Sintoma,
                                                                        DescCausa = x.DescCausa,
                                                                        DescSintoma = x.DescSintoma,
                                                                        DescSolucao = x.DescSolucao
                                                                    });

            GerenciadorDataSet.Insere(relImprOsDS.ServicoRealizado, servicosRealizados.ToArray());
        }

        private void InserirPecasAplicadas(int empresa, int revenda, int nroRelatorio)
        {
            var ofiRelPecaAplicadaModulo = new OfiRelPecaAplicadaModulo(DbContext);

            // Only code, description and quantity are copied for the applied-parts table; the DTO
            // used for parts to request has the same shape.
            var pecasAplicadas = ofiRelPecaAplicadaModulo.ObterListaOfiRelPecaAplicada(empresa, revenda, nroRelatorio)
                                                         .Select(x => new PecasAplicadasModel
                                                         {
                                                             Codigo = x.Codigo,
                                                             DesCodigo = x.DesCodigo,
                                                             Quantidade = x.Quantidade
                                                         });
            GerenciadorDataSet.Insere(relImprOsDS.PecasAplicadas, pecasAplicadas.ToArray());
        }

        private void InserirPecasASolicitar(int empresa, int revenda, int nroRelatorio)
        {
            var ofiRelPecaSolicitarModulo = new OfiRelPecaSolicitarModulo(DbContext);
            
            var pecasSolicitar = ofiRelPecaSolicitarModulo.ObterListaOfiRelPecaSolicitar(empresa, revenda, nroRelatorio)
                                                         .Select(x => new PecasASolicitarModel
                                                         {
                                                             Codigo = x.Codigo,
                                                             DesCodigo = x.DesCodigo,
                                                             Quantidade = x.Quantidade
                                                         });
            GerenciadorDataSet.Insere(relImprOsDS.PecasASolicitar, pecasSolicitar.ToArray());
        }

        /// <summary>
        /// Resolves model and family from an OS: the OS is joined to the attendance by empresa,
        /// revenda and contact, and the attendance model to VEI_MODELO for the family.
        /// </summary>
        public ObterDadosModeloModel ObterDadosModelo(int empresa, int revenda, int nroOs)
        {
            // The column alias Famila must match the property name read as dadosModelo.Famila,
            // otherwise the family value does not map.
            var query = @"SELECT ATE.MODELO Modelo,
                                 MO.FAMILIA Famila
                            FROM OFI_ORDEM_SERVICO OS, 
                                 OFI_ATENDIMENTO ATE,
                                 VEI_MODELO MO 
                           WHERE OS.EMPRESA = :empresa
                             AND OS.REVENDA = :revenda
                             AND OS.REVENDA = ATE.REVENDA
                             AND OS.EMPRESA = ATE.EMPRESA
                             AND OS.CONTATO = ATE.CONTATO
                             AND MO.EMPRESA = ATE.EMPRESA
                             AND MO.MODELO = ATE.MODELO
                             AND OS.NRO_OS = :nroOs";
            return DbContext.Obter<ObterDadosModeloModel>(query, new { empresa = empresa, revenda = revenda, nroOs = nroOs });
        }

        /// <summary>
        /// Fallback lookup by chassis through the follow-up record; it filters on chassis only,
        /// with no empresa or revenda condition, and joins VEI_MODELO by the record's own empresa.
        /// </summary>
        public ObterDadosModeloModel ObterDadosModelo(string chassi)
        {
            var query = @"SELECT OFS.MODELO Modelo, 
                                 MO.FAMILIA Famila
                            FROM OFI_FICHA_SEGUIMENTO OFS, 
                                 VEI_MODELO MO
                           WHERE OFS.EMPRESA = MO.EMPRESA
                             AND OFS.MODELO = MO.MODELO
                             AND OFS.CHASSI = :chassi";
            return DbContext.Obter<ObterDadosModeloModel>(query, new { chassi = chassi });
        }
    }
}
