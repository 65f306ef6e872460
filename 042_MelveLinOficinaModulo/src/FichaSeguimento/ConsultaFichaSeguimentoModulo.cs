/*
 * Serves the read-only screens for a vehicle's follow-up record (OFI_FICHA_SEGUIMENTO), keyed by
 * chassis: start-up flags, a filtered search, general data, and lists of owners, service orders,
 * services done, invoices, rentals, insurance, periodic revisions, conversions and pending
 * repairs. Most methods build an SQL string, sometimes adding clauses from request flags, and pass
 * it with an anonymous parameter object to DbContext.ObterLista. The `:name` placeholders must
 * match the parameter property names. Other lookups go to helper modules built on the same
 * DbContext. The last method builds a Base64 login token for an external history page instead of
 * querying.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;
using MelveLin.DTO.Responses.Oficina.FichaSeguimento.Consulta;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Geral;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using FichaConversaoCapaModel = MelveLin.DTO.Models.Oficina.FichaConversaoCapaModel;
using FichaConversaoAcompOsModel = MelveLin.DTO.Models.Oficina.FichaConversaoAcompOsModel;

namespace MelveLin.Oficina.Modulo.FichaSeguimento
{
    /// <summary>
    /// Holds no fields of its own. Every query runs through the DbContext inherited from
    /// BaseModulo, and each call builds its helper modules again, so nothing is cached between
    /// calls.
    /// </summary>
    public class ConsultaFichaSeguimentoModulo : BaseModulo
    {
        /// <summary>
        /// The optional context goes straight to BaseModulo. Helper modules created later receive
        /// this same DbContext, except VeiPacoteModulo, which is built without it.
        /// </summary>
        public ConsultaFichaSeguimentoModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }

        #region Métodos Públicos

        /// <summary>
        /// Builds the screen's visibility flags from three sources: the workshop parameter record,
        /// the dealer's brand data, and the vehicle parameter UTILIZA_PRECO_EDICAO. Brand codes are
        /// compared exactly as returned by GerRevendaModulo.ObterDadosMarca, so case or spacing
        /// differences turn a flag off.
        /// </summary>
        public InicializacaoResponse ObterParametrosInicializacao(int empresa, int revenda)
        {
            var model = new InicializacaoResponse();

            // Defaults to visible, so the revisions tab stays shown when the dealer has no
            // workshop parameter record at all.
            model.AbaRevisoesVWVisivel = true;
            var modulo = new OfiParametroModulo(DbContext);
            var parametro = modulo.ObterRegistroOfiParametro(empresa, revenda);
            if (!(parametro is null))
            {
                // A null ControleRevisoes becomes 0, which never equals 'S', so a record with the
                // field empty hides the tab. Only 'S' shows it.
                model.AbaRevisoesVWVisivel = (parametro.ControleRevisoes ?? 0) == 'S';
            }

            var moduloRevenda = new GerRevendaModulo(DbContext);
            // The brand data is used without a null check, so this lookup must return an object
            // for every empresa/revenda passed in.
            var marcaRevenda = moduloRevenda.ObterDadosMarca(empresa, revenda);
            model.Marca = marcaRevenda.Marca;
            model.TipoMarca = marcaRevenda.TipoMarca;
            // The additional-items tab needs both brand RENNOTIA and brand type "C". The
            // maintenance group appears for RENNOTIA with any type.
            model.AbaAdicionaisVisivel = marcaRevenda.Marca == "RENNOTIA" && marcaRevenda.TipoMarca == "C";
            model.GrupoManutencaoVisivel = marcaRevenda.Marca == "RENNOTIA";
            model.CampoNumeroOprVisivel = marcaRevenda.Marca == "CITR" || marcaRevenda.Marca == "PEUG";
            model.CampoRalretorProfessionalVisivel = marcaRevenda.Marca == "RALRETOR";
            model.AbaHistoricoSegurosVisivel = marcaRevenda.Marca == "TOYO";
            model.ExibirOpcoesPmZentemex = marcaRevenda.Marca == "ZENTEMEX";
            // Takes only the empresa and the product code "CMM", so this flag does not depend on
            // the revenda.
            model.CampoContratoManutencaoVisivel = ChaveMelveLinModulo.ProdutoLiberado(empresa, "CMM", false);

            // campo  Edição
            var valor = new VeiParametroModulo(this.DbContext).ObterParametro<string>(empresa, revenda, "UTILIZA_PRECO_EDICAO");
            // Any value other than exactly "S", including null or "s", leaves the edition field
            // hidden.
            model.CampoEdicaoVisivel = valor == "S" ? true : false;

            return model;
        }

        /// <summary>
        /// Runs the main search: fixed SELECT, then optional joins, then the WHERE clause, then
        /// ordering by chassis. The helpers throw BeltaroParametrosRequestInvalidos when a filter
        /// needs Empresa or Revenda and they are missing. The helpers also rewrite some text
        /// filters on the caller's model.
        /// </summary>
        public IEnumerable<PesquisarResponse> Pesquisar(PesquisarRequest model)
        {
            // The order matters. BuildRelations adds the aliases OFP, OA/OOS and OFM that
            // BuildConditions refers to, and BuildConditions must run before the parameter object
            // below is read.
            StringBuilder query = BuildBaseQuery()
                .Append(BuildRelations(model))
                .Append(BuildConditions(model))
                .Append(" ORDER BY OFS.CHASSI");

            // Built after BuildConditions so it captures the wildcard-wrapped Chassi,
            // Identificacao and NomeCliente. Every filter is passed even when its clause was not
            // added. dataProcessamento is today's date and feeds the contract subquery. The
            // rewrite is repeatable: a second call strips '%' first, so "%ABC%" stays "%ABC%".
            var parameters = new
            {
                model.Chassi,
                model.Identificacao,
                model.Placa,
                model.PlacaAnterior,
                model.ModeloVeiculo,
                model.AnoFabricacao,
                model.AnoModelo,
                model.CodigoCliente,
                model.NomeCliente,
                model.ProprietarioAtual,
                model.CodigoFrota,
                model.NroOs,
                model.NroNotaFiscal,
                model.Empresa,
                model.Revenda,
                model.Codigo,
                dataProcessamento = DateTime.Today
            };

            // Rows come back in chassis order. Since the extra joins are inner joins, a chassis
            // appears once for each matching owner, service order or movement row.
            return DbContext.ObterLista<PesquisarResponse>(query.ToString(), parameters);
        }

        /// <summary>
        /// The base query inner-joins model, colour and family. A follow-up record whose model,
        /// colour or family has no matching row for the same EMPRESA is never returned by the
        /// search.
        /// </summary>
        private StringBuilder BuildBaseQuery()
        {
            // The Contrato column is 'S' when at least one maintenance contract linked to the
            // chassis has started by :dataProcessamento and has no end date or ends on or after
            // it. With no such contract the scalar subquery yields no row, and the column is NULL.
            return new StringBuilder(@"SELECT OFS.EMPRESA Empresa,
                                 OFS.CHASSI Chassi,
                                 OFS.IDENTIFICACAO Identificação,
                                 OFS.PLACA Placa,
                                 OFS.PLACA_ANTERIOR PlacaAnterior,
                                 VF.MARCA Marca,
                                 OFS.MODELO Modelo,
                                 OFS.ANO_FABRICACAO AnoFabricacao,
                                 OFS.ANO_MODELO AnoModelo,
                                 OFS.VEICULO_TEST_DRIVE VeiculoTestDrive,
                                 OFS.DTA_PRIMEIRA_VENDA DtaPrimeiraVenda,
                                 VC.DES_COR CorVeiculo,
                                 (SELECT DISTINCT 'S'
                                    FROM OFI_CONTRATO_CHASSI OCC, 
                                         OFI_CONTRATO_MANUTENCAO OCM 
                                   WHERE OCC.EMPRESA  = OCM.EMPRESA 
                                     AND OCC.REVENDA  = OCM.REVENDA
                                     AND OCC.CONTRATO = OCM.CONTRATO 
                                     AND OCC.CHASSI   = OFS.CHASSI
                                     AND OCM.DTA_INICIAL <= :dataProcessamento
                                     AND (OCM.DTA_FINAL IS NULL OR OCM.DTA_FINAL >= :dataProcessamento)) Contrato
                            FROM OFI_FICHA_SEGUIMENTO OFS INNER JOIN VEI_MODELO VM ON VM.MODELO = OFS.MODELO AND VM.EMPRESA = OFS.EMPRESA
                                 INNER JOIN VEI_COR VC ON VC.COR = OFS.COR AND VC.EMPRESA = OFS.EMPRESA
                                 INNER JOIN VEI_FAMILIA VF ON VF.FAMILIA = VM.FAMILIA AND VF.EMPRESA = VM.EMPRESA");
        }

        /// <summary>
        /// Adds only the joins that the active filters need, so an unfiltered search reads no extra
        /// tables. Each test here must match the test in the condition method that uses the same
        /// alias.
        /// </summary>
        private StringBuilder BuildRelations(PesquisarRequest model)
        {
            StringBuilder sb = new StringBuilder();

            // Same test as AppendCodigoClienteCondition, AppendNomeClienteCondition,
            // AppendProprietarioAtualCondition and AppendCodigoFrotaCondition. Those clauses
            // reference OFP, so they may only be emitted when this join is present.
            if (model.CodigoCliente.HasValue || !string.IsNullOrEmpty(model.NomeCliente))
            {
                sb.Append(" INNER JOIN OFI_FICHA_PROPRIETARIO OFP ON OFP.CHASSI = OFS.CHASSI");
            }

            if (model.NroOs.HasValue)
            {
                // Links the chassis to its service orders through the attendance contact, matching
                // OFI_ORDEM_SERVICO on CONTATO, EMPRESA and REVENDA. AppendNroOsCondition and
                // AppendEmpresaRevendaConditions filter on the OOS and OA aliases.
                sb.Append(@" INNER JOIN OFI_ATENDIMENTO OA ON OA.CHASSI = OFS.CHASSI 
                             INNER JOIN OFI_ORDEM_SERVICO OOS ON OOS.CONTATO = OA.CONTATO
                                       AND OOS.EMPRESA = OA.EMPRESA
                                       AND OOS.REVENDA = OA.REVENDA");
            }

            if (model.NroNotaFiscal.HasValue)
            {
                // Needed by AppendNroNotaFiscalCondition and by the OFM company/dealer
                // restriction.
                sb.Append(" INNER JOIN OFI_FICHA_MOVIMENTO OFM ON OFM.CHASSI = OFS.CHASSI");
            }

            return sb;
        }

        /// <summary>
        /// Every appender adds a clause starting with " AND". The builder therefore collects all of
        /// them first and then puts the fixed WHERE in front, so the first real filter still joins
        /// correctly.
        /// </summary>
        private StringBuilder BuildConditions(PesquisarRequest model)
        {
            StringBuilder sb = new StringBuilder();

            // Several appenders change model fields that the parameter object in Pesquisar reads
            // afterwards, and two of them may throw. Calling them out of order with Pesquisar
            // would bind unmodified values.
            AppendChassiCondition(model, sb);
            AppendIdentificacaoCondition(model, sb);
            AppendPlacaCondition(model, sb);
            AppendPlacaAnteriorCondition(model, sb);
            AppendModeloVeiculoCondition(model, sb);
            AppendAnoFabricacaoCondition(model, sb);
            AppendAnoModeloCondition(model, sb);
            AppendCodigoClienteCondition(model, sb);
            AppendNomeClienteCondition(model, sb);
            AppendProprietarioAtualCondition(model, sb);
            AppendCodigoFrotaCondition(model, sb);
            AppendNroOsCondition(model, sb);
            AppendNroNotaFiscalCondition(model, sb);
            AppendCodigoCondition(model, sb);
            AppendEmpresaRevendaConditions(model, sb);

            // Inserting at position 0 after the appends puts the soft-delete filter first: records
            // with EXCLUIDO 'N' or NULL are kept. With no filters at all, the result is just this
            // WHERE.
            sb.Insert(0, " WHERE (OFS.EXCLUIDO = 'N' OR OFS.EXCLUIDO IS NULL)");

            return sb;
        }

        /// <summary>
        /// A chassis of exactly 17 characters is matched by equality. Any other length becomes a
        /// contains-search.
        /// </summary>
        private void AppendChassiCondition(PesquisarRequest model, StringBuilder sb)
        {
            if (!string.IsNullOrEmpty(model.Chassi))
            {
                // For example, "9BWZZZ377VT004251" (17 characters) gives `OFS.CHASSI = :Chassi`.
                // "VT0042" is rewritten to "%VT0042%" and matched with LIKE.
                if (model.Chassi.Length != 17)
                {
                    // Any '%' typed by the user is removed before wrapping, so user wildcards
                    // cannot change the pattern shape.
                    model.Chassi = "%" + model.Chassi.Replace("%", "") + "%";
                    sb.Append(" AND OFS.CHASSI LIKE :Chassi");
                }
                else
                {
                    sb.Append(" AND OFS.CHASSI = :Chassi");
                }
            }
        }

        private void AppendIdentificacaoCondition(PesquisarRequest model, StringBuilder sb)
        {
            if (!string.IsNullOrEmpty(model.Identificacao))
            {
                // Identification is always a contains-search, whatever its length, for example
                // "ABC" becomes "%ABC%".
                model.Identificacao = "%" + model.Identificacao.Replace("%", "") + "%";
                sb.Append(" AND OFS.IDENTIFICACAO LIKE :Identificacao");
            }
        }

        /// <summary>
        /// Plate and previous plate use exact equality, with no wildcard or case folding applied
        /// here.
        /// </summary>
        private void AppendPlacaCondition(PesquisarRequest model, StringBuilder sb)
        {
            if (!string.IsNullOrEmpty(model.Placa))
            {
                sb.Append(" AND OFS.PLACA = :Placa");
            }
        }

        private void AppendPlacaAnteriorCondition(PesquisarRequest model, StringBuilder sb)
        {
            if (!string.IsNullOrEmpty(model.PlacaAnterior))
            {
                sb.Append(" AND OFS.PLACA_ANTERIOR = :PlacaAnterior");
            }
        }

        private void AppendModeloVeiculoCondition(PesquisarRequest model, StringBuilder sb)
        {
            if (!string.IsNullOrEmpty(model.ModeloVeiculo))
            {
                sb.Append(" AND OFS.MODELO = :ModeloVeiculo");
            }
        }

        private void AppendAnoFabricacaoCondition(PesquisarRequest model, StringBuilder sb)
        {
            if (model.AnoFabricacao.HasValue)
            {
                sb.Append(" AND OFS.ANO_FABRICACAO = :AnoFabricacao");
            }
        }

        private void AppendAnoModeloCondition(PesquisarRequest model, StringBuilder sb)
        {
            if (model.AnoModelo.HasValue)
            {
                sb.Append(" AND OFS.ANO_MODELO = :AnoModelo");
            }
        }

        /// <summary>
        /// Filters on the OFP alias, which exists only because BuildRelations added the owner join
        /// under the same condition.
        /// </summary>
        private void AppendCodigoClienteCondition(PesquisarRequest model, StringBuilder sb)
        {
            if (model.CodigoCliente.HasValue)
            {
                sb.Append(" AND OFP.CLIENTE = :CodigoCliente");
            }
        }

        private void AppendNomeClienteCondition(PesquisarRequest model, StringBuilder sb)
        {
            if (!string.IsNullOrEmpty(model.NomeCliente))
            {
                // A prefix match, unlike chassis and identification: "SILVA" becomes "SILVA%", so
                // only client names starting with the text are found.
                model.NomeCliente = model.NomeCliente.Replace("%", "") + "%";
                sb.Append(@" AND OFP.CLIENTE IN (SELECT CLIENTE 
                                               FROM FAT_CLIENTE
                                              WHERE NOME LIKE :NomeCliente)");
            }
        }

        /// <summary>
        /// Applies only when a client filter is present, because it needs the OFP join. With "S"
        /// the search keeps only rows where that client is the current owner.
        /// </summary>
        private void AppendProprietarioAtualCondition(PesquisarRequest model, StringBuilder sb)
        {
            if (model.CodigoCliente.HasValue || !string.IsNullOrEmpty(model.NomeCliente))
            {
                if (model.ProprietarioAtual == "S")
                {
                    sb.Append(" AND OFP.PROPRIETARIO_ATUAL = 'S'");
                }
            }
        }

        /// <summary>
        /// The fleet code is on OFS, yet it is only applied together with a client code or name. A
        /// fleet code sent alone is ignored.
        /// </summary>
        private void AppendCodigoFrotaCondition(PesquisarRequest model, StringBuilder sb)
        {
            if (model.CodigoCliente.HasValue || !string.IsNullOrEmpty(model.NomeCliente))
            {
                if (!string.IsNullOrEmpty(model.CodigoFrota))
                {
                    sb.Append(" AND OFS.COD_FROTA = :CodigoFrota");
                }
            }
        }

        /// <summary>
        /// Uses the OOS alias from the service-order join. Without ExibirMovimentoGeral,
        /// AppendEmpresaRevendaConditions also limits OA to the given empresa and revenda.
        /// </summary>
        private void AppendNroOsCondition(PesquisarRequest model, StringBuilder sb)
        {
            if (model.NroOs.HasValue)
            {
                sb.Append(" AND OOS.NRO_OS = :NroOs");
            }
        }

        private void AppendNroNotaFiscalCondition(PesquisarRequest model, StringBuilder sb)
        {
            if (model.NroNotaFiscal.HasValue)
            {
                sb.Append(" AND OFM.NUMERO_NOTA_FISCAL = :NroNotaFiscal");
            }
        }

        /// <summary>
        /// The vehicle code is looked up in VEI_VEICULO for the given empresa. Sending Codigo
        /// without Empresa throws before any SQL is built.
        /// </summary>
        private void AppendCodigoCondition(PesquisarRequest model, StringBuilder sb)
        {
            if (!string.IsNullOrEmpty(model.Codigo))
            {
                if (model.Empresa is null)
                {
                    throw new BeltaroParametrosRequestInvalidos("Empresa deve ser informada!");
                }

                sb.Append(@" AND OFS.CHASSI IN (SELECT CHASSI FROM VEI_VEICULO VV 
                                         WHERE VV.EMPRESA = :Empresa
                                           AND VV.VEICULO = :Codigo)");
            }
        }

        /// <summary>
        /// Applies to the OS and invoice filters only when ExibirMovimentoGeral is false. In that
        /// case Empresa and Revenda become mandatory, and the OA or OFM rows are limited to that
        /// company and dealer.
        /// </summary>
        private void AppendEmpresaRevendaConditions(PesquisarRequest model, StringBuilder sb)
        {
            // For example, NroOs = 500 with ExibirMovimentoGeral false and Revenda null throws.
            // The same request with ExibirMovimentoGeral true searches OS 500 in every company and
            // dealer.
            if ((model.NroOs.HasValue && !model.ExibirMovimentoGeral) ||
                (model.NroNotaFiscal.HasValue && !model.ExibirMovimentoGeral))
            {
                if (model.Empresa is null || model.Revenda is null)
                {
                    throw new BeltaroParametrosRequestInvalidos("Empresa/Revenda devem ser informados!");
                }
            }

            // Both blocks can apply at once, when OS and invoice number are both given, and then
            // both OA and OFM are restricted.
            if (model.NroOs.HasValue && !model.ExibirMovimentoGeral)
            {
                sb.Append(@" AND OA.EMPRESA = :Empresa
                             AND OA.REVENDA = :Revenda");
            }

            if (model.NroNotaFiscal.HasValue && !model.ExibirMovimentoGeral)
            {
                sb.Append(@" AND OFM.EMPRESA = :Empresa
                             AND OFM.REVENDA = :Revenda");
            }
        }

        /// <summary>
        /// Loads the record by chassis and copies its fields one to one into the response, then
        /// adds descriptive fields from other modules. A missing record raises
        /// BeltaroParametrosRequestInvalidos. A missing vehicle lookup only leaves those
        /// descriptions empty.
        /// </summary>
        public DadosGeraisResponse ObterDadosGerais(string chassi)
        {
            var modulo = new OfiFichaSeguimentoModulo(this.DbContext);

            // The ?? throw stops the method before any field is copied, so the rest of the method
            // can assume fichaSeguimento is not null.
            var fichaSeguimento = modulo.ObterFichaSeguimento(new ObterFichaSeguimentoRequest() { Chassi = chassi })
                ?? throw new BeltaroParametrosRequestInvalidos("Ficha de seguimento não encontrada!");

            // DescricaoPacote is set in this initializer and set again from the same call further
            // down, so that lookup runs twice per request.
            var resultado = new DadosGeraisResponse()
            {
                Chassi = fichaSeguimento.Chassi,
                Identificacao = fichaSeguimento.Identificacao,
                Placa = fichaSeguimento.Placa,
                PlacaAnterior = fichaSeguimento.PlacaAnterior,
                Modelo = fichaSeguimento.Modelo,
                AnoFabricacao = fichaSeguimento.AnoFabricacao,
                AnoModelo = fichaSeguimento.AnoModelo,
                VeiculoTestDrive = fichaSeguimento.VeiculoTestDrive,
                DtaPrimeiraVenda = fichaSeguimento.DtaPrimeiraVenda,

                DescricaoPacote = new VeiPacoteModulo().ObterDescricaoPacote(fichaSeguimento.Empresa, fichaSeguimento.Pacote),
                Observacao = fichaSeguimento.Observacao,
                KmAtual = fichaSeguimento.KmAtual,
                Acabamento = fichaSeguimento.Acabamento,
                DtaEmplacamento = fichaSeguimento.DtaEmplacamento,
                Edicao = fichaSeguimento.Edicao,
                Cor = fichaSeguimento.Cor,
                KmMedia = fichaSeguimento.KmMedia,
                CepPlaca = fichaSeguimento.CepPlaca,
                Versao = fichaSeguimento.Versao,
                RevisaoAntecipada = fichaSeguimento.RevisaoAntecipada,
                ObsRevisaoAntecipada = fichaSeguimento.ObsRevisaoAntecipada,
                GrupoManutencao = fichaSeguimento.GrupoManutencao,
                TipoRenavam = fichaSeguimento.TipoRenavam,
                EspecieRenavam = fichaSeguimento.EspecieRenavam,
                ModeloRenavam = fichaSeguimento.ModeloRenavam,
                Motor = fichaSeguimento.Motor,
                Cilindrada = fichaSeguimento.Cilindrada,
                CodFrota = fichaSeguimento.CodFrota,
                Certificado = fichaSeguimento.Certificado,
                CorCarreta = fichaSeguimento.CorCarreta,
                Pneus = fichaSeguimento.Pneus,
                Pacote = fichaSeguimento.Pacote,
                Cabina = fichaSeguimento.Cabina,
                Cambio = fichaSeguimento.Cambio,
                Diferencial = fichaSeguimento.Diferencial,
                CodChave = fichaSeguimento.CodChave,
                Renavam = fichaSeguimento.Renavam,
                DtaVenda = fichaSeguimento.DtaVenda,
                DtaFaturaFab = fichaSeguimento.DtaFaturaFab,
                DtaEntrega = fichaSeguimento.DtaEntrega,
                GuiaImportacao = fichaSeguimento.GuiaImportacao,
                DtaGuiaImportacao = fichaSeguimento.DtaGuiaImportacao,
                DocImportacao = fichaSeguimento.DocImportacao,
                DtaImportacao = fichaSeguimento.DtaImportacao,
                PaisOrigem = fichaSeguimento.PaisOrigem,
                ChassiPaisOrigem = fichaSeguimento.ChassiPaisOrigem,
                DtaFimGarantia = fichaSeguimento.DtaFimGarantia,
                NumeroOprPsa = fichaSeguimento.NumeroOprPsa,
                PotenciaMotor = fichaSeguimento.PotenciaMotor,
                DtaProducao = fichaSeguimento.DtaProducao,
                Alarme = fichaSeguimento.Alarme,
                Imobilizador = fichaSeguimento.Imobilizador,
                Radio = fichaSeguimento.Radio,
                ListaNegra = fichaSeguimento.ListaNegra,
                DetalhamentoEngenharia = fichaSeguimento.DetalhamentoEngenharia,
                RalretorProfessional = fichaSeguimento.RalretorProfessional,
                CodigoSemiClaro = fichaSeguimento.CodigoSemiClaro,
                DuracaoTestDrive = fichaSeguimento.DuracaoTestDrive,

                // Dados do Grupo de Equipamentos
                EqMotor = fichaSeguimento.EqMotor,
                EqPotenciaTensao = fichaSeguimento.EqPotenciaTensao,
                EqEntregaStartup = fichaSeguimento.EqEntregaStartup,
                EqPotenciaRpm = fichaSeguimento.EqPotenciaRpm,
                EqRegimeOperacao = fichaSeguimento.EqRegimeOperacao,
                EqStartup = fichaSeguimento.EqStartup,
                EqBombaInjetora = fichaSeguimento.EqBombaInjetora,
                EqControlador = fichaSeguimento.EqControlador,
                EqFiltroAr = fichaSeguimento.EqFiltroAr,
                EqSoCpl = fichaSeguimento.EqSoCpl,
                EqTransferencia = fichaSeguimento.EqTransferencia,
                EqFiltroLubrificante = fichaSeguimento.EqFiltroLubrificante,
                EqTurbo = fichaSeguimento.EqTurbo,
                EqSerieModelo = fichaSeguimento.EqSerieModelo,
                EqFiltroCombustivel = fichaSeguimento.EqFiltroCombustivel,
                EqSerieGerador = fichaSeguimento.EqSerieGerador,
                EqGarantia = fichaSeguimento.EqGarantia,
                EqFiltroDagua = fichaSeguimento.EqFiltroDagua
            };

            // This second lookup can return null, and the brand, fuel, category, model and
            // vehicle-type descriptions then stay unset.
            var dadosVeiculo = modulo.ObterDadosVeiculo(new ObterFichaSeguimentoRequest() { Chassi = chassi });

            if (dadosVeiculo is not null)
            {
                resultado.NomeMarca = dadosVeiculo.NomeMarca;
                resultado.DescricaoCombustivel = dadosVeiculo.DesCombustivel;
                resultado.DescricaoCategoria = dadosVeiculo.DesCategoria;
                resultado.DescricaoModelo = dadosVeiculo.DesModelo;
                resultado.DescricaoTipoVeiculo = dadosVeiculo.DesTipoVeiculo;
                // Maps duration codes to labels: 1 gives "30 Min", 2 gives "60 Min", 3 gives "90
                // Min", and anything else, including null, gives an empty string. Because it sits
                // inside the null check, the label also stays unset when the vehicle data is
                // missing.
                resultado.DescricaoDuracaoTestDrive = resultado.DuracaoTestDrive switch
                {
                    1 => "30 Min",
                    2 => "60 Min",
                    3 => "90 Min",
                    _ => "",
                };
            }

            // The dealer name uses the record's own Empresa and Revenda, not those of the current
            // user.
            resultado.NomeRevenda = new GerRevendaModulo(DbContext)
                .ObterNomeFantasia(fichaSeguimento.Empresa, fichaSeguimento.Revenda);
            // The helper's boolean is turned into "S" or "N", so this field is never null.
            resultado.ContratoManutencao = modulo.PossuiContratoManutencao(chassi) ? "S" : "N";

            resultado.DescricaoPacote = new VeiPacoteModulo().ObterDescricaoPacote(fichaSeguimento.Empresa, fichaSeguimento.Pacote);
            // The engineering-detail description is fetched only when the record has a detail
            // code. Otherwise it is left unset.
            if (!string.IsNullOrEmpty(fichaSeguimento.DetalhamentoEngenharia))
            {
                resultado.DescricaoDetalhamentoEngenharia = new OfiDetalhamentoEngenhariaModulo(this.DbContext)
                    .ObterDescricaoResumida(fichaSeguimento.Empresa, fichaSeguimento.DetalhamentoEngenharia);
            }

            return resultado;
        }

        /// <summary>
        /// Returns the optional items for the chassis as given by OfiFichaOpcionalModulo, without
        /// further filtering.
        /// </summary>
        public IEnumerable<OfiFichaOpcionalDescricaoModel> ListarOpcionais(string chassi)
        {
            var modulo = new OfiFichaOpcionalModulo(this.DbContext);

            return modulo.ObterListaOfiFichaOpcional(chassi);
        }

        /// <summary>
        /// Lists every owner of the chassis with the client's name. The current owner comes first,
        /// then the rest by acquisition date.
        /// </summary>
        public IEnumerable<ListarProprietariosResponse> ListarProprietarios(string chassi)
        {
            // Owners without a matching FAT_CLIENTE row are left out by the join. DataAquisicao
            // shows the sale date and falls back to the acquisition date. Sorting
            // PROPRIETARIO_ATUAL descending puts 'S' before 'N', so the current owner comes first.
            const string query =
                @"SELECT FIC.PROPRIETARIO_ATUAL ProprietarioAtual,
                                 FIC.CLIENTE Cliente,
                                 CLI.NOME NomeCliente,
                                 FIC.REVENDA ConcessionariaVendedora,
                                 COALESCE(FIC.DTA_VENDA, FIC.DTA_AQUISICAO) DataAquisicao 
                            FROM OFI_FICHA_PROPRIETARIO FIC, 
	                             FAT_CLIENTE CLI 
                           WHERE FIC.CHASSI = :chassi
                             AND CLI.CLIENTE = FIC.CLIENTE 
                        ORDER BY FIC.PROPRIETARIO_ATUAL DESC, 
                                 FIC.DTA_AQUISICAO";

            return DbContext.ObterLista<ListarProprietariosResponse>(query, new
            {
                chassi = chassi
            });
        }

        /// <summary>
        /// Lists the service orders opened for the chassis with their invoice data and consultant.
        /// The company/dealer filter is optional, but empresa and revenda are also used afterwards
        /// to read the brand. The brand decides how status 8 is described.
        /// </summary>
        public IEnumerable<ListarOrdensServicosResponse> ListarOrdensServicos(int empresa, int revenda, string chassi, bool exibirMovimentoGeral)
        {
            // OS links to attendance by EMPRESA, REVENDA and CONTATO, and the consultant comes
            // from FAT_VENDEDOR by the attendance seller. Orders without a matching seller are
            // dropped. Status 0, 1, 7 and 9 get text here, and other codes get an empty
            // description.
            StringBuilder query = new StringBuilder(@"SELECT OS.EMPRESA Empresa, 
                           OS.REVENDA Revenda, 
                           OS.NRO_OS NroOs, 
                           OS.SERVICO_EXTERNO ServicoExterno, 
                           OS.SERVICO_INTERNO ServicoInterno, 
                           OS.SERVICO_REVISAO ServicoRevisao, 
                           OS.SERVICO_GARANTIA ServicoGarantia, 
                           OS.SERVICO_PMS_SCANIA ServicoPmsScania, 
                           OS.SITUACAO_OS SituacaoOs,
                           CASE WHEN OS.SITUACAO_OS = 0 THEN 'Aberta'
                                WHEN OS.SITUACAO_OS = 1 THEN 'Andamento'
                                WHEN OS.SITUACAO_OS = 7 THEN 'Cancelada'
                                WHEN OS.SITUACAO_OS = 9 THEN 'Encerrada'
                                ELSE '' END DescSituacaoOs,
                           OS.DTA_EMISSAO DtaEmissao,
                           OS.DTA_ENCERRAMENTO DtaEncerramento,
                           OS.NRO_VIRADA NroVirada,
                           OS.KILOMETRAGEM Kilometragem,
                           OS.OBSERVACAO Observacao,
                           (CASE WHEN OS.CONTATO_NFREVISAO_LORNEREN > 0 THEN 
                               (SELECT MAX(FMC.NUMERO_NOTA_FISCAL) 
                                  FROM FAT_MOVIMENTO_CAPA FMC 
                                 WHERE FMC.EMPRESA = OS.EMPRESA 
                                   AND FMC.REVENDA = OS.REVENDA 
                                   AND FMC.CONTATO = OS.CONTATO_NFREVISAO_LORNEREN) 
                           ELSE MOV.NUMERO_NOTA_FISCAL END) NumeroNotaFiscal, 
                           (CASE WHEN OS.CONTATO_NFREVISAO_LORNEREN > 0 THEN 
                           (SELECT MAX(FMC.SERIE_NOTA_FISCAL) 
                              FROM FAT_MOVIMENTO_CAPA FMC 
                             WHERE FMC.EMPRESA = OS.EMPRESA 
                               AND FMC.REVENDA = OS.REVENDA 
                               AND FMC.CONTATO = OS.CONTATO_NFREVISAO_LORNEREN) 
                           ELSE MOV.SERIE_NOTA_FISCAL END) SerieNotaFiscal, 
                           (CASE WHEN OS.CONTATO_NFREVISAO_LORNEREN > 0 THEN 
                           (SELECT MAX(FMC.TIPO_TRANSACAO) 
                              FROM FAT_MOVIMENTO_CAPA FMC 
                             WHERE FMC.EMPRESA = OS.EMPRESA 
                               AND FMC.REVENDA = OS.REVENDA 
                               AND FMC.CONTATO = OS.CONTATO_NFREVISAO_LORNEREN) 
                           ELSE MOV.TIPO_TRANSACAO END) TipoTransacao, 
                           (CASE WHEN OS.CONTATO_NFREVISAO_LORNEREN > 0 THEN 
                           (SELECT MAX(FMC.CONTADOR) 
                              FROM FAT_MOVIMENTO_CAPA FMC 
                             WHERE FMC.EMPRESA = OS.EMPRESA 
                               AND FMC.REVENDA = OS.REVENDA 
                               AND FMC.CONTATO = OS.CONTATO_NFREVISAO_LORNEREN) 
                           ELSE MOV.CONTADOR END) Contador, 
                           VEND.NOME Consultor 
                      FROM OFI_ATENDIMENTO ATE, OFI_ORDEM_SERVICO OS
                           LEFT OUTER JOIN OFI_FICHA_MOVIMENTO MOV
                           ON MOV.EMPRESA = OS.EMPRESA
                           AND MOV.REVENDA = OS.REVENDA
                           AND MOV.NRO_OS = OS.NRO_OS, FAT_VENDEDOR VEND
                     WHERE VEND.EMPRESA = ATE.EMPRESA
                       AND VEND.REVENDA = ATE.REVENDA
                       AND VEND.VENDEDOR = ATE.VENDEDOR
                       AND OS.EMPRESA = ATE.EMPRESA
                       AND OS.REVENDA = ATE.REVENDA
                       AND OS.CONTATO = ATE.CONTATO");

            // With exibirMovimentoGeral true, orders from every company and dealer are listed. The
            // empresa and revenda parameters are still bound but unused in the SQL.
            if (!exibirMovimentoGeral)
            {
                query.Append(" AND ATE.EMPRESA = :empresa");
                query.Append(" AND ATE.REVENDA = :revenda");
            }

            query.Append(" AND ATE.CHASSI = :chassi");
            query.Append(" ORDER BY OS.EMPRESA, OS.REVENDA, OS.NRO_OS");

            // The four invoice columns each take MAX from FAT_MOVIMENTO_CAPA when
            // CONTATO_NFREVISAO_LORNEREN is positive, and otherwise come from the
            // OFI_FICHA_MOVIMENTO row left-joined on the OS number.
            var ordensServicos = DbContext.ObterLista<ListarOrdensServicosResponse>(query.ToString(), new
            {
                empresa = empresa,
                revenda = revenda,
                chassi = chassi
            });

            // The brand lookup runs only when some order came back, and it uses the caller's
            // empresa/revenda even if the list spans other dealers.
            if (ordensServicos.IsAny() && new GerRevendaModulo(DbContext).ObterDadosMarca(empresa, revenda).Marca == "SCA")
            {
                // For brand "SCA", status 8, which the SQL left blank, is labelled "8 - Fat.
                // Parcial". The change is made in place on the objects in the returned sequence.
                ordensServicos.Where(item => item.SituacaoOs == 8).ToList()
                    .ForEach(item => { item.DescSituacaoOs = "8 - Fat. Parcial"; });
            }

            return ordensServicos;
        }

        /// <summary>
        /// Lists each service line of the chassis's service orders, with labour description and
        /// optional mechanic name. nroOs narrows the list to one order only when
        /// exibirServicosTodasOs is false.
        /// </summary>
        public IEnumerable<ListarServicosRealizadosResponse> ListarServicosRealizados(int? empresa, int? revenda,
            string chassi, bool exibirMovimentoGeral, bool exibirServicosTodasOs, int? nroOs = null)
        {
            // The mechanic is a left join, so lines with no mechanic are kept with a NULL name.
            // Service and labour are inner joins, so lines without them are dropped.
            StringBuilder query = new StringBuilder(@"SELECT OSO.EMPRESA Empresa, 
                         OSO.REVENDA Revenda, 
                         OSO.NRO_OS NroOs, 
                         OSO.NRO_LANCAMENTO NroLancamento,
                         OSO.SERVICO Servico, 
                         OSE.MODELO_SERVICO ModeloServico, 
                         OSE.MAODEOBRA Maodeobra, 
                         OMO.DES_RESUMIDA DesResumida, 
                         OSO.QUANTIDADE Quantidade, 
                         OME.NOME NomeMecanico, 
                         OOS.DTA_EMISSAO DtaEmissao
                    FROM OFI_ATENDIMENTO ATE, 
                         OFI_ORDEM_SERVICO OOS, 
                         OFI_SERVICO_OS OSO LEFT OUTER JOIN OFI_MECANICO OME
                             ON OME.EMPRESA = OSO.EMPRESA
                            AND OME.REVENDA  = OSO.REVENDA
                            AND OME.MECANICO = OSO.MECANICO,
                         OFI_SERVICO OSE, OFI_MAODEOBRA OMO
                   WHERE OOS.EMPRESA   = ATE.EMPRESA
                     AND OOS.REVENDA   = ATE.REVENDA
                     AND OOS.CONTATO   = ATE.CONTATO
                     AND OSO.EMPRESA   = OOS.EMPRESA
                     AND OSO.REVENDA   = OOS.REVENDA
                     AND OSO.NRO_OS    = OOS.NRO_OS
                     AND OSE.EMPRESA   = OSO.EMPRESA
                     AND OSE.SERVICO   = OSO.SERVICO
                     AND OMO.EMPRESA   = OSE.EMPRESA
                     AND OMO.MAODEOBRA = OSE.MAODEOBRA");

            // When only local movement is shown, empresa and revenda are required and
            // ArgumentException is thrown for whichever is null, empresa checked first.
            if (!exibirMovimentoGeral)
            {
                if (empresa is null)
                {
                    throw new ArgumentException("A Empresa deve ser informada.", nameof(empresa));
                }

                if (revenda is null)
                {
                    throw new ArgumentException("A Revenda deve ser informada.", nameof(revenda));
                }

                query.Append(" AND ATE.EMPRESA = :empresa");
                query.Append(" AND ATE.REVENDA = :revenda");
            }

            query.Append(" AND ATE.CHASSI = :chassi");

            // For example, nroOs = 320 with exibirServicosTodasOs false returns only OS 320. With
            // exibirServicosTodasOs true, or nroOs null, every OS of the chassis is listed.
            if (!exibirServicosTodasOs && nroOs.HasValue)
            {
                query.Append(" AND OOS.NRO_OS = :nroOs");
            }

            query.Append(" ORDER BY OSO.EMPRESA, OSO.REVENDA, OSO.NRO_OS, OSO.NRO_LANCAMENTO");

            // nroOs is bound even when its clause is absent, where it has no effect.
            return DbContext.ObterLista<ListarServicosRealizadosResponse>(query.ToString(), new
            {
                empresa = empresa,
                revenda = revenda,
                chassi = chassi,
                nroOs = nroOs
            });
        }

        /// <summary>
        /// Lists the invoice movements recorded for the chassis, with transaction type, client,
        /// normal seller and the OS's odometer data. It throws like ListarServicosRealizados when
        /// local movement lacks empresa or revenda.
        /// </summary>
        public IEnumerable<ListarMovimentosResponse> ListarMovimentos(int? empresa, int? revenda,
            string chassi, bool exibirMovimentoGeral)
        {
            // FAT_MOVIMENTO_CAPA and GER_REVENDA are inner joins, so a movement without an invoice
            // header or a dealer row is not listed. Seller, client and transaction-type lookups
            // are left joins. Only sellers with TIPO_VENDEDOR 'N' or NULL are taken.
            // NumeroNotaFiscal switches to the revision invoice when CONTATO_NFREVISAO_LORNEREN is
            // positive.
            StringBuilder query = new StringBuilder(@"SELECT FM.EMPRESA Empresa,
                                            FM.REVENDA Revenda,
                                            FM.SERIE_NOTA_FISCAL SerieNotaFiscal,
                                            FM.CONTADOR Contador,
                                            MC.DTA_PROCESSAMENTO DtaProcessamento,
                                            FM.TIPO_TRANSACAO TipoTransacao,
                                            FTT.DES_TIPO_TRANSACAO DesTipoTransacao,
                                            CLI.NOME NomeCliente,
                                            FM.NRO_OS NroOs,
                                            MC.TIPO_OS TipoOs,
                                            OS.NRO_VIRADA NroVirada,
                                            OS.KILOMETRAGEM Kilometragem,
                                            VE.NOME NomeVendedor,
                                            FM.OBSERVACAO Observacao,
                                            FM.VENDA_DIRETA VendaDireta,
                           (CASE WHEN OS.CONTATO_NFREVISAO_LORNEREN > 0 THEN
                                       (SELECT MAX(FMC.NUMERO_NOTA_FISCAl)
                                          FROM FAT_MOVIMENTO_CAPA FMC
                                         WHERE FMC.EMPRESA = OS.EMPRESA
                                           AND FMC.REVENDA = OS.REVENDA
                                           AND FMC.CONTATO = OS.CONTATO_NFREVISAO_LORNEREN )
                                 ELSE FM.NUMERO_NOTA_FISCAL END) NumeroNotaFiscal
                    FROM OFI_FICHA_MOVIMENTO FM LEFT OUTER JOIN OFI_ORDEM_SERVICO OS ON (OS.EMPRESA = FM.EMPRESA
                                                             AND OS.REVENDA = FM.REVENDA
                                                             AND OS.NRO_OS = FM.NRO_OS)
                         LEFT OUTER JOIN FAT_NOTAS_VENDEDOR NV ON (NV.EMPRESA = FM.EMPRESA
                                                             AND NV.REVENDA = FM.REVENDA
                                                             AND NV.NUMERO_NOTA_FISCAL = FM.NUMERO_NOTA_FISCAL
                                                             AND NV.SERIE_NOTA_FISCAL = FM.SERIE_NOTA_FISCAL
                                                             AND NV.TIPO_TRANSACAO = FM.TIPO_TRANSACAO
                                                             AND NV.CONTADOR = FM.CONTADOR
                      AND ((NV.TIPO_VENDEDOR = 'N') OR (NV.TIPO_VENDEDOR IS NULL)))                                                   
                          LEFT OUTER JOIN FAT_VENDEDOR VE ON (VE.EMPRESA = NV.EMPRESA AND VE.REVENDA = NV.REVENDA AND VE.VENDEDOR = NV.VENDEDOR)
                          INNER JOIN GER_REVENDA RE ON (RE.EMPRESA = FM.EMPRESA AND RE.REVENDA = FM.REVENDA)
                          INNER JOIN (SELECT EMPRESA, 
                                             REVENDA, 
                                             NUMERO_NOTA_FISCAL,
                                             SERIE_NOTA_FISCAL, 
                                             TIPO_TRANSACAO,
                                             CONTADOR, 
                                             TIPO_OS, 
                                             DTA_PROCESSAMENTO, 
                                             CLIENTE
                                        FROM FAT_MOVIMENTO_CAPA) MC ON (MC.EMPRESA = FM.EMPRESA AND
                                                          MC.REVENDA = FM.REVENDA AND
                                                          MC.NUMERO_NOTA_FISCAL = FM.NUMERO_NOTA_FISCAL AND
                                                          MC.SERIE_NOTA_FISCAL = FM.SERIE_NOTA_FISCAL AND
                                                          MC.TIPO_TRANSACAO = FM.TIPO_TRANSACAO AND
                                                          MC.CONTADOR = FM.CONTADOR)
                       LEFT OUTER JOIN (SELECT CLIENTE, NOME FROM FAT_CLIENTE) CLI ON (CLI.CLIENTE = MC.CLIENTE)
                       LEFT OUTER JOIN (SELECT TIPO_TRANSACAO, DES_TIPO_TRANSACAO FROM FAT_TIPO_TRANSACAO) FTT ON (FTT.TIPO_TRANSACAO = MC.TIPO_TRANSACAO)");

            // The WHERE is appended after the long FROM, so the optional company/dealer clauses
            // below can start with AND.
            query.Append(" WHERE FM.CHASSI = :chassi");
            if (!exibirMovimentoGeral)
            {
                if (empresa is null)
                {
                    throw new ArgumentException("A Empresa deve ser informada.", nameof(empresa));
                }

                if (revenda is null)
                {
                    throw new ArgumentException("A Revenda deve ser informada.", nameof(revenda));
                }

                query.Append(" AND FM.EMPRESA = :empresa");
                query.Append(" AND FM.REVENDA = :revenda");
            }

            query.Append(" ORDER BY FM.EMPRESA, FM.REVENDA, FM.NUMERO_NOTA_FISCAL");

            return DbContext.ObterLista<ListarMovimentosResponse>(query.ToString(), new
            {
                empresa = empresa,
                revenda = revenda,
                chassi = chassi
            });
        }

        /// <summary>
        /// Returns the chassis's insurance history, limited to the insurance types linked to the
        /// current user.
        /// </summary>
        public IEnumerable<ListarHistoricoSegurosResponse> ListarHistoricoSeguros(string chassi)
        {
            // The user id comes from the request context. ContextUser's value is converted with
            // ToInt.
            var usuario = ContextRequest.ContextUser().ToInt();

            // Although OFI_TIPO_SEGURO_USUARIO is a left join, the condition US.USUARIO = :usuario
            // in WHERE discards rows without a matching user link. A type not assigned to this
            // user never appears. Insurer and broker names are left joins on FAT_CLIENTE and may
            // be NULL.
            const string query = @"SELECT FS.TIPO_SEGURO TipoSeguro,
                                 FS.CHASSI Chassi,
                                 FS.SEGURADORA Seguradora,
                                 FS.CORRETORA Corretora,
                                 FS.VLR_PREMIO ValorPremio,
                                 FS.VLR_FRANQUIA ValorFranquia,
                                 FS.VLR_APOLICE ValorApolice,
                                 FS.PER_BONUS PercentualBonus,
                                 FS.NRO_APOLICE NumeroApolice,
                                 FS.ENDOSSO Endosso,
                                 FS.CHASSI_ENDOSSO ChassiEndosso,
                                 FS.DTA_ENDOSSO DataEndosso,
                                 FS.DTA_INICIAL DataInicial,
                                 FS.DTA_TERMINO DataTermino,
                                 FS.POSSUI_INTERESSE_TROCA PossuiInteresseTroca,
                                 FS.DTA_VENDA DataVenda, 
                                 TS.DES_TIPO_SEGURO DesTipoSeguro, 
                                 CL.NOME NomeSeguradora, 
                                 CC.NOME NomeCorretora
                            FROM OFI_FICHA_SEGURO FS
                                 INNER JOIN OFI_TIPO_SEGURO TS ON (TS.TIPO_SEGURO = FS.TIPO_SEGURO)
                                 LEFT OUTER JOIN FAT_CLIENTE CL ON (CL.CLIENTE = FS.SEGURADORA)
                                 LEFT OUTER JOIN FAT_CLIENTE CC ON (CC.CLIENTE = FS.CORRETORA)
                                 LEFT OUTER JOIN OFI_TIPO_SEGURO_USUARIO US ON (US.TIPO_SEGURO = FS.TIPO_SEGURO)
                           WHERE FS.CHASSI = :chassi
                             AND US.USUARIO = :usuario";

            return DbContext.ObterLista<ListarHistoricoSegurosResponse>(query, new
            {
                chassi = chassi,
                usuario = usuario
            });
        }

        /// <summary>
        /// Lists rental invoices for the chassis from OFI_FICHA_LOCACAO, with entry/exit date,
        /// contract, status and normal seller. It uses the same company/dealer rule and exceptions
        /// as ListarMovimentos.
        /// </summary>
        public IEnumerable<ListarLocacoesResponse> ListarLocacoes(int? empresa, int? revenda,
            string chassi, bool exibirMovimentoGeral)
        {
            // Unlike ListarMovimentos, the invoice header is a left join here, so rentals without
            // a FAT_MOVIMENTO_CAPA row are kept with NULL date and status.
            StringBuilder query = new StringBuilder(@"SELECT FM.EMPRESA Empresa, 
                              FM.REVENDA Revenda, 
                              FM.NUMERO_NOTA_FISCAL NumeroNotaFiscal, 
                              FM.SERIE_NOTA_FISCAL SerieNotaFiscal, 
                              FM.TIPO_TRANSACAO TipoTransacao, 
                              FM.CONTADOR Contador, 
                              MC.DTA_ENTRADA_SAIDA DtaEntradaSaida, 
                              FM.CONTRATO Contrato, 
                              VE.VENDEDOR Vendedor,                               
                              VE.NOME NomeVendedor, 
                              MC.STATUS Status 
                         FROM OFI_FICHA_LOCACAO FM 
                              LEFT OUTER JOIN FAT_NOTAS_VENDEDOR NV ON 
                              (NV.EMPRESA = FM.EMPRESA AND 
                               NV.REVENDA = FM.REVENDA AND 
                               NV.NUMERO_NOTA_FISCAL = FM.NUMERO_NOTA_FISCAL AND 
                               NV.SERIE_NOTA_FISCAL  = FM.SERIE_NOTA_FISCAL AND 
                               NV.TIPO_TRANSACAO     = FM.TIPO_TRANSACAO AND
                               NV.CONTADOR = FM.CONTADOR AND (NV.TIPO_VENDEDOR = 'N' OR NV.TIPO_VENDEDOR IS NULL))
                        LEFT OUTER JOIN FAT_MOVIMENTO_CAPA MC ON
                              (MC.EMPRESA = FM.EMPRESA AND
                             MC.REVENDA = FM.REVENDA AND
                             MC.NUMERO_NOTA_FISCAL = FM.NUMERO_NOTA_FISCAL AND
                             MC.SERIE_NOTA_FISCAL  = FM.SERIE_NOTA_FISCAL  AND
                             MC.TIPO_TRANSACAO     = FM.TIPO_TRANSACAO     AND
                             MC.CONTADOR           = FM.CONTADOR)                   
                        LEFT OUTER JOIN FAT_VENDEDOR VE ON
                            (VE.EMPRESA  = NV.EMPRESA   AND                         
                             VE.REVENDA  = NV.REVENDA   AND                         
                             VE.VENDEDOR = NV.VENDEDOR) 
                        WHERE FM.CHASSI = :chassi");

            if (!exibirMovimentoGeral)
            {
                if (empresa is null)
                {
                    throw new ArgumentException("A Empresa deve ser informada.", nameof(empresa));
                }

                if (revenda is null)
                {
                    throw new ArgumentException("A Revenda deve ser informada.", nameof(revenda));
                }

                query.Append(" AND FM.EMPRESA = :empresa");
                query.Append(" AND FM.REVENDA = :revenda");
            }

            query.Append(" ORDER BY FM.EMPRESA, FM.REVENDA, FM.NUMERO_NOTA_FISCAL");

            return DbContext.ObterLista<ListarLocacoesResponse>(query.ToString(), new
            {
                empresa = empresa,
                revenda = revenda,
                chassi = chassi
            });
        }

        /// <summary>
        /// Lists the periodic revisions already performed for the chassis. It matches its service
        /// lines against the revision-cycle table for the vehicle's brand, model, model year and
        /// first-sale date.
        /// </summary>
        public IEnumerable<ListarRevisoesPeriodicasResponse> ListarRevisoesPeriodicas(string chassi)
        {
            // These two dates stand in for an open range: when a cycle year row has no
            // DTA_VENDA_INI or DTA_VENDA_FIM, the sale date is compared with 1900-01-01 or
            // 2999-12-31 instead.
            var date = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var date2 = new DateTime(2999, 12, 31, 0, 0, 0, DateTimeKind.Utc);

            // A record needs a first-sale or sale date, a service line with SITUACAO 'N' whose
            // labour is in the cycle items, and a model year inside ANO_INI..ANO_FIM. A NULL
            // GRUPO_MANUTENCAO is treated as group 2. DtaEmissao is the earliest OS of the
            // contact.
            const string query = @"SELECT CC.EMPRESA Empresa, 
                                 CC.REVENDA Revenda, 
                                 OFO.NRO_OS NroOs, 
                                 (SELECT MIN(OOS.DTA_EMISSAO) 
                                    FROM OFI_ORDEM_SERVICO OOS 
                                   WHERE CC.EMPRESA = OOS.EMPRESA 
                                     AND CC.REVENDA = OOS.REVENDA 
                                     AND CC.CONTATO = OOS.CONTATO) DtaEmissao, 
                                 OOS.KILOMETRAGEM Kilometragem, 
                                 (SELECT ORS.DES_REVISAO_SERVICO 
                                    FROM OFI_REVISAO_SERVICO ORS 
                                   WHERE ORS.TIPO_REVISAO_SERVICO = ITENS.TIPO_REVISAO_SERVICO) DescricaoResumida
                            FROM OFI_CICLO_TAB_PERIODICOS_ITENS ITENS, 
                                 OFI_FICHA_SEGUIMENTO           FICHA, 
                                 VEI_MODELO                     MO, 
                                 VEI_FAMILIA                    FAM, 
                                 OFI_CICLO_MODELO               OCM, 
                                 OFI_SERVICO_OS                 OFO, 
                                 OFI_SERVICO                    OSS, 
                                 CAC_CONTATO                    CC, 
                                 OFI_ORDEM_SERVICO              OOS,
                                 OFI_CICLO_MODELO_ANO           OCMA
                           WHERE FICHA.EMPRESA = MO.EMPRESA 
                             AND FICHA.MODELO = MO.MODELO 
                             AND MO.EMPRESA = FAM.EMPRESA 
                             AND MO.FAMILIA = FAM.FAMILIA 
                             AND OCM.MARCA = FAM.MARCA 
                             AND OCM.MODELO = MO.MODELO 
                             AND CC.EMPRESA = OFO.EMPRESA 
                             AND CC.REVENDA = OFO.REVENDA 
                             AND CC.CONTATO = OFO.CONTATO 
                             AND CC.TIPO_REVISAO_SERVICO = ITENS.TIPO_REVISAO_SERVICO 
                             AND CC.CHASSI = FICHA.CHASSI 
                             AND CC.EMPRESA = OOS.EMPRESA 
                             AND CC.REVENDA = OOS.REVENDA 
                             AND CC.CONTATO = OOS.CONTATO 
                             AND OFO.EMPRESA = OSS.EMPRESA 
                             AND OFO.SERVICO = OSS.SERVICO 
                             AND OFO.SITUACAO = 'N'
                             AND OSS.MAODEOBRA = ITENS.MAODEOBRA 
							 AND OCMA.ID_CICLO_MODELO = OCM.ID
							 AND OCMA.ID_PERIODICO = ITENS.ID_CICLO_TAB_PERIODICO
                             AND ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2) 
                             AND (FICHA.DTA_PRIMEIRA_VENDA IS NOT NULL OR FICHA.DTA_VENDA IS NOT NULL) 
                             AND CC.CHASSI = :chassi
                             AND FICHA.ANO_MODELO BETWEEN OCMA.ANO_INI AND OCMA.ANO_FIM
                             AND COALESCE(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) BETWEEN
                             COALESCE(OCMA.DTA_VENDA_INI, :dtIni) AND COALESCE(OCMA.DTA_VENDA_FIM, :dtFim)";

            return DbContext.ObterLista<ListarRevisoesPeriodicasResponse>(query, new
            {
                chassi = chassi,
                dtIni = date,
                dtFim = date2
            });
        }

        /// <summary>
        /// Passes straight to OfiFichaConversaoCapaModulo.ListarPorChassi and returns its result
        /// unchanged.
        /// </summary>
        public IEnumerable<FichaConversaoCapaModel.OfiFichaConversaoCapaModel> ListarMovimentoHistoricoConversao(
            string chassi)
        {
            var modulo = new OfiFichaConversaoCapaModulo(this.DbContext);

            return modulo.ListarPorChassi(chassi);
        }

        /// <summary>
        /// Passes straight to OfiFichaConversaoAcompOsModulo.ListarPorChassi and returns its result
        /// unchanged.
        /// </summary>
        public IEnumerable<FichaConversaoAcompOsModel.ConsultaPorChassiModel> ListarHistoricoPassagensConversao(
            string chassi)
        {
            var modulo = new OfiFichaConversaoAcompOsModulo(this.DbContext);

            return modulo.ListarPorChassi(chassi);
        }

        /// <summary>
        /// Lists repair requests made in the chassis's attendances, with cancel reason and contact
        /// date. Each row carries a Chave that ListarDetalhamentoReparosPendentes accepts to fetch
        /// the parts and services of that request.
        /// </summary>
        public IEnumerable<ListarReparosPendentesResponse> ListarReparosPendentes(int empresa, int revenda, string chassi)
        {
            var gerProjetosModulo = new GerProjetosModulo(this.DbContext);
            var gerRevendaModulo = new GerRevendaModulo(this.DbContext);
            var usuario = ContextRequest.ContextUser().ToInt();
            var dadosMarca = gerRevendaModulo.ObterDadosMarca(empresa, revenda);

            // Passes only the first character of TipoMarca, or null when it is empty, because the
            // helper takes a single character there.
            var utilizaLeadsNok = gerProjetosModulo.UtilizaLeadsNok(empresa, revenda, usuario, dadosMarca.Marca,
                (string.IsNullOrEmpty(dadosMarca.TipoMarca) ? null : dadosMarca.TipoMarca[0]));

            // Chave is "CONTATO.NRO_SOLICITACAO", for example contact 1234 and request 2 give
            // "1234.2". The detail method splits on that dot, so the format must stay in step with
            // it. The cancel reason is a left join and may be NULL.
            var query = @"SELECT OSO.EMPRESA Empresa,
                                OSO.REVENDA Revenda,
                                OSO.CONTATO Contato,
                                OSO.DES_SOLICITACAO DesSolicitacao,
                                OSO.TIPO_SERVICO_OS TipoServicoOs,
                                OSO.DTA_PROVAVEL DtaProvavel,
                                GMO.DES_MOTIVO DesMotivo,
                                OSO.DES_DIAGNOSTICO DesDiagnostico,
                                CCO.DTA_CONTATO DtaRegistro, 
                                CONCAT(CONCAT(OSO.CONTATO, '.'), OSO.NRO_SOLICITACAO) Chave 
                        FROM OFI_SOLICITACAO OSO LEFT OUTER JOIN GER_MOTIVO GMO ON GMO.EMPRESA = OSO.EMPRESA 
                                AND GMO.REVENDA = OSO.REVENDA 
                                AND GMO.MOTIVO = OSO.MOTIVO_CANCELAMENTO, 
                                OFI_ATENDIMENTO OAT, 
                                CAC_CONTATO CCO 
                        WHERE OAT.CHASSI = :chassi
                            AND OSO.EMPRESA = OAT.EMPRESA 
                            AND OSO.REVENDA = OAT.REVENDA
                            AND OSO.CONTATO = OAT.CONTATO 
                            AND CCO.EMPRESA = OAT.EMPRESA 
                            AND CCO.REVENDA = OAT.REVENDA
                            AND CCO.CONTATO = OAT.CONTATO";

            // Without leads NOK, only requests with SITUACAO 8 are listed. With it, every
            // situation is listed, for any brand. The detail builders below keep the filter for
            // brands other than "VW".
            if (!utilizaLeadsNok)
            {
                query += " AND OSO.SITUACAO = 8";
            }

            query += " ORDER BY CCO.DTA_CONTATO";

            return DbContext.ObterLista<ListarReparosPendentesResponse>(query, new
            {
                chassi = chassi
            });
        }

        /// <summary>
        /// First branch of the detail UNION: requested parts of one request with stock on hand and
        /// price. The three builders must return 12 columns in the same order, because the UNION
        /// matches columns by position.
        /// </summary>
        private static StringBuilder DetalhamentoReparosPendentesPecas(bool utilizaLeadsNok, GerRevendaDadosMarcaModel dadosMarca)
        {
            // QuantidadeDisponivel is the book quantity minus the eight reserved buckets, for
            // example 10 with 2 in negotiation and 1 allocated gives 7. Preco is the public price
            // for E and R, the warranty price for types in :tipoServicoOs, and NULL otherwise.
            var query = new StringBuilder(@"SELECT CAST('PEÇA' AS VARCHAR(7)) Tipo,
                    OSO.CONTATO Contato,
                    CONCAT(CONCAT(OSO.CONTATO, '.'), OSO.NRO_SOLICITACAO) Chave,
                    PIE.ITEM_ESTOQUE_PUB ItemEstoque,
                    PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                    OPS.QUANTIDADE Quantidade,
                    ((PIR.QTD_CONTABIL)-(PIR.QTD_NEGOCIACAO+PIR.QTD_BOUTIQUE+PIR.QTD_ALOCADA+PIR.QTD_ORCADA+PIR.QTD_LITIGIO+PIR.QTD_TERCEIROS+PIR.QTD_CONFERENCIA+PIR.QTD_COMPROMETIDA)) QuantidadeDisponivel, 
                    OSO.EMPRESA Empresa,
                    OSO.REVENDA Revenda,
                    OSO.TIPO_SERVICO_OS TipoServicoOs,
                    OA.POLITICA_PRECO PoliticaPreco,
                    CASE WHEN OSO.TIPO_SERVICO_OS IN ('E', 'R') THEN PIE.PRECO_PUBLICO_ATUAL 
                         WHEN OSO.TIPO_SERVICO_OS IN :tipoServicoOs THEN PIE.PRECO_GARANTIA 
                    END AS Preco
                FROM OFI_SOLICITACAO OSO INNER JOIN OFI_ATENDIMENTO OA ON
                    (OA.EMPRESA = OSO.EMPRESA AND OA.REVENDA = OSO.REVENDA AND OA.CONTATO = OSO.CONTATO)
                    INNER JOIN OFI_PECA_SOLICITADA_EXCL OPS ON (OPS.EMPRESA = OSO.EMPRESA AND OPS.REVENDA = OSO.REVENDA AND OPS.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO AND OPS.CONTATO = OSO.CONTATO)
                    INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPS.EMPRESA AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                    INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PIE.EMPRESA and PIR.REVENDA = OPS.REVENDA and PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
              WHERE OSO.EMPRESA = :empresa
                AND OSO.REVENDA = :revenda
                AND OSO.CONTATO = :contato
                AND OSO.NRO_SOLICITACAO = :nroSolicitacao
                AND OA.CHASSI = :chassi");

            // The SITUACAO 8 filter is dropped only when leads NOK is on and the brand is "VW".
            // Every other combination keeps it. The same rule is repeated in the two service
            // builders.
            if (utilizaLeadsNok)
            {
                if (dadosMarca.Marca != "VW")
                {
                    query.Append(" AND OSO.SITUACAO = 8");
                }
            }
            else
            {
                query.Append(" AND OSO.SITUACAO = 8");
            }

            return query;
        }

        /// <summary>
        /// Second branch: services that were excluded from the request, appended with UNION ALL so
        /// they are not deduplicated against the parts. Quantity on hand and price are NULL here,
        /// and the caller fills in the price.
        /// </summary>
        private static StringBuilder DetalhamentoReparosPendentesServicosExcluidos(bool utilizaLeadsNok,
            GerRevendaDadosMarcaModel dadosMarca)
        {
            var query = new StringBuilder();

            query.Append(@" UNION ALL
                      SELECT CAST('SERVIÇO' AS VARCHAR(7)) Tipo,
                             OSO.CONTATO Contato,
                             CONCAT(CONCAT(OSO.CONTATO, '.'), OSO.NRO_SOLICITACAO) AS Chave,
                             SER.MAODEOBRA ItemEstoque,
                             OSS.DESCRICAO DesItemEstoque,
                             OSS.QUANTIDADE Quantidade,
                             NULL QuantidadeDisponivel,
                             OSO.EMPRESA Empresa,
                             OSO.REVENDA Revenda,
                             OSO.TIPO_SERVICO_OS TipoServicoOs,
                             OA.POLITICA_PRECO PoliticaPreco,
                             NULL Preco
                        FROM OFI_SOLICITACAO OSO INNER JOIN OFI_ATENDIMENTO OA ON
                                (OA.EMPRESA = OSO.EMPRESA AND OA.REVENDA = OSO.REVENDA AND OA.CONTATO = OSO.CONTATO)
                             INNER JOIN OFI_SERVICO_SOLICITADO_EXCL OSS ON
                                (OSS.EMPRESA = OSO.EMPRESA AND OSS.REVENDA = OSO.REVENDA AND OSS.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO AND OSS.CONTATO = OSO.CONTATO)
                             INNER JOIN OFI_SERVICO OS ON (OS.EMPRESA = OSS.EMPRESA AND OS.SERVICO = OSS.SERVICO)
                             INNER JOIN OFI_SERVICO SER on (SER.EMPRESA = OSS.EMPRESA and SER.SERVICO = OSS.SERVICO)
                       WHERE OSO.EMPRESA = :empresa
                         AND OSO.REVENDA = :revenda
                         AND OSO.CONTATO = :contato
                         AND OSO.NRO_SOLICITACAO = :nroSolicitacao
                         AND OA.CHASSI = :chassi");

            if (utilizaLeadsNok)
            {
                if (dadosMarca.Marca != "VW")
                {
                    query.Append(" AND OSO.SITUACAO = 8");
                }
            }
            else
            {
                query.Append(" AND OSO.SITUACAO = 8");
            }

            return query;
        }

        /// <summary>
        /// Third branch: services still on the request. Its UNION removes duplicate rows across the
        /// whole combined result. The column names here do not matter, since the first SELECT names
        /// the result columns.
        /// </summary>
        private static StringBuilder DetalhamentoReparosPendentesServicos(bool utilizaLeadsNok,
            GerRevendaDadosMarcaModel dadosMarca)
        {
            var query = new StringBuilder();

            query.Append(@" UNION
                      SELECT CAST('SERVIÇO' AS VARCHAR(7)) Tipo,
                             OSO.CONTATO Contato,
                             CONCAT(CONCAT(OSO.CONTATO, '.'), OSO.NRO_SOLICITACAO) Chave,
                             SER.MAODEOBRA ItemEstoque,
                             OSS.DESCRICAO DesItemEstoque,
                             OSS.QUANTIDADE,
                             NULL Quantidade,
                             OSO.EMPRESA Empresa,
                             OSO.REVENDA Revenda,
                             OSO.TIPO_SERVICO_OS TipoServicoOs,
                             OA.POLITICA_PRECO PoliticaPreco,
                             NULL Preco
                        FROM OFI_SOLICITACAO OSO INNER JOIN OFI_ATENDIMENTO OA ON 
                                (OA.EMPRESA = OSO.EMPRESA AND OA.REVENDA = OSO.REVENDA AND OA.CONTATO = OSO.CONTATO)
                             INNER JOIN OFI_SERVICO_SOLICITADO OSS ON
                               (OSS.EMPRESA = OSO.EMPRESA AND OSS.REVENDA = OSO.REVENDA AND OSS.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO AND OSS.CONTATO = OSO.CONTATO)
                             INNER JOIN OFI_SERVICO OS ON (OS.EMPRESA = OSS.EMPRESA AND OS.SERVICO = OSS.SERVICO)
                             INNER JOIN OFI_SERVICO SER ON (SER.EMPRESA = OSS.EMPRESA and SER.SERVICO = OSS.SERVICO)
                       WHERE OSO.EMPRESA = :empresa
                         AND OSO.REVENDA = :revenda
                         AND OSO.CONTATO = :contato
                         AND OSO.NRO_SOLICITACAO = :nroSolicitacao
                         AND OA.CHASSI = :chassi");

            if (utilizaLeadsNok)
            {
                if (dadosMarca.Marca != "VW")
                {
                    query.Append(" AND OSO.SITUACAO = 8");
                }
            }
            else
            {
                query.Append(" AND OSO.SITUACAO = 8");
            }

            return query;
        }

        /// <summary>
        /// Returns the parts and services of one pending repair. Service prices are computed in C#
        /// after the query, because the SQL leaves them NULL.
        /// </summary>
        public IEnumerable<ListarReparosPendentesDetalheResponse> ListarDetalhamentoReparosPendentes(int empresa, int revenda,
            string chassi, string chave)
        {
            // chave must be "contact.request", as produced by ListarReparosPendentes. "1234.2"
            // gives contact 1234 and request 2. A key with no dot makes the [1] index throw.
            var nrOs = chave.Split('.')[0].ToLong();
            var contador = chave.Split('.')[1].ToInt();

            var gerProjetosModulo = new GerProjetosModulo(DbContext);
            var gerRevendaModulo = new GerRevendaModulo(DbContext);

            var usuario = ContextRequest.ContextUser().ToInt();
            var dadosMarca = gerRevendaModulo.ObterDadosMarca(empresa, revenda);
            var utilizaLeadsNok = gerProjetosModulo.UtilizaLeadsNok(empresa, revenda, usuario, dadosMarca.Marca,
                (string.IsNullOrEmpty(dadosMarca.TipoMarca) ? null : dadosMarca.TipoMarca[0]));

            // Warranty price applies to type "G". For brand "SCA", type "C" is also priced at
            // warranty. The list is bound to the IN placeholder in the parts branch.
            const string tipoOs = "G";
            var tipoServicoOs = new List<string> { tipoOs };
            if (dadosMarca.Marca == "SCA")
            {
                tipoServicoOs.Add("C");
            }

            // Appends the three branches in the fixed order parts, excluded services, requested
            // services, followed by one ORDER BY over the combined rows.
            var query = DetalhamentoReparosPendentesPecas(utilizaLeadsNok, dadosMarca)
                .Append(DetalhamentoReparosPendentesServicosExcluidos(utilizaLeadsNok, dadosMarca))
                .Append(DetalhamentoReparosPendentesServicos(utilizaLeadsNok, dadosMarca))
                .Append(" ORDER BY CHAVE");

            // The key's first part is bound as contato and the second as nroSolicitacao, which are
            // the names the three branches use.
            var resultado = DbContext.ObterLista<ListarReparosPendentesDetalheResponse>(query.ToString(),
            new
            {
                empresa = empresa,
                revenda = revenda,
                chassi = chassi,
                tipoServicoOs = tipoServicoOs,
                contato = nrOs,
                nroSolicitacao = contador
            });

            if (resultado.IsAny())
            {
                var moduloFuncoesGerais = new FuncoesGeraisOficinaModulo(this.DbContext);
                foreach (var item in resultado)
                {
                    if (item.Tipo == "SERVIÇO")
                    {
                        TipoServicoOficinaEnum tipoServico;
                        // Maps the request's service-type letter to the enum used for pricing.
                        // Unknown letters are priced as Externa.
                        switch (item.TipoServicoOs)
                        {
                            case "E":
                                tipoServico = TipoServicoOficinaEnum.Externa;
                                break;
                            case "R":
                                tipoServico = TipoServicoOficinaEnum.Revisao;
                                break;
                            case "G":
                                tipoServico = TipoServicoOficinaEnum.Garantia;
                                break;
                            case "I":
                                tipoServico = TipoServicoOficinaEnum.Interna;
                                break;
                            case "C":
                                tipoServico = TipoServicoOficinaEnum.ContratoManutencaoPMS;
                                break;
                            default:
                                tipoServico = TipoServicoOficinaEnum.Externa;
                                break;
                        }

                        // The price is written in place into each service row. Part rows keep the
                        // price chosen in SQL.
                        item.Preco = moduloFuncoesGerais.BuscaPrecoServico(item.Empresa, item.Revenda, 0, tipoServico, null, false, null, item.PoliticaPreco);
                    }
                }
            }

            return resultado;
        }


        #region Integrações

        #region WhiScania

        /// <summary>
        /// Builds no request to an external service. It returns a relative login route whose token
        /// carries the current user's credentials and the page to open for the chassis.
        /// </summary>
        public string ConsultarWhiScania(int empresa, int revenda, string chassi)
        {
            // A null or empty chassis throws before any user lookup.
            if (string.IsNullOrEmpty(chassi))
            {
                throw new ArgumentException("O campo chassi deve ser informado.");
            }

            // The current user's record provides the login and stored password. The user lookup's
            // result is read without a null check.
            var usuario = ContextRequest.ContextUser().ToInt();
            var dadosRequest = new GerUsuarioModulo(this.DbContext)
                .ObterRegistroGerUsuario(usuario);

            // The stored password is turned back to plain text with
            // BeltaroUtilsComponentes.DeCript before it is put in the token.
            var senha = BeltaroUtilsComponentes.DeCript(dadosRequest.Senha);

            // The JSON carries empresa, revenda, the auth object, the target page
            // "/whi/historico-veiculos" and the chassis as a query parameter. The external page is
            // expected to read these property names.
            var jsonString = JsonConvert.SerializeObject(new
            {
                empresa = empresa,
                revenda = revenda,
                auth = new
                {
                    login = dadosRequest.Login,
                    password = senha
                },
                page = "/whi/historico-veiculos",
                queryParams = new
                {
                    chassi = chassi
                }
            });

            // The token is the JSON's UTF-8 bytes in standard Base64, so the token is encoded, not
            // encrypted.
            var tokenResult = System.Text.Encoding.UTF8.GetBytes(jsonString);
            var tokenURL = Convert.ToBase64String(tokenResult);

            // The hash-based route puts the token in the fragment after /#/, and the Base64 text
            // is inserted as is, without URL escaping.
            return $"/#/externallogin?token={tokenURL}";
        }

        #endregion

        #endregion

        #endregion
    }
}
