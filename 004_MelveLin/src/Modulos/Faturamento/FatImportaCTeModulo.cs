/*
 * Imports an authorised CT-e transport document into the billing tables and then triggers its
 * financial and accounting entries. CarregarCTe drives every step in order: it reads and validates
 * the ObsCont tags, makes sure the issuer's CEP and client records exist, writes the header, the
 * payment condition and a single free-description item, commits, and then logs and generates the
 * financial entries. The Transaction and BelrorixNotaFiscal properties are set at the start of
 * CarregarCTe and are read by the private helpers, so those helpers depend on that call having
 * begun. The header must be written first because the later writes are keyed by the numbers it
 * returns.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Faturamento.BELRORIX;
using MelveLin.DTO.Models.Faturamento.NFE;
using MelveLin.DTO.Models.Faturamento.SchemaCte_v400.procCTe;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulo.Belrorix;
using MelveLin.Faturamento.Modulo.NFe;
using MelveLin.Geral.Compartilhado.Modulos.Cadastro;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Modulos.Faturamento.Belrorix;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using static MelveLin.Modulos.Faturamento.Belrorix.FatBelrorixNotaFiscalModulo;

namespace MelveLin.Modulos.Faturamento
{
    public partial class FatImportaCTeModulo : BaseModulo
    {
        #region Propriedades

        /// <summary>
        /// Company and dealer codes are set once in the constructor and scope every lookup, insert
        /// and log entry made here.
        /// </summary>
        private int Empresa { get; }
        private int Revenda { get; }
        /// <summary>
        /// Only compared with "P", in VerificarSeUsaDome.
        /// </summary>
        private string TipoXML { get; }
        /// <summary>
        /// Reassigned on every CarregarCTe call and passed to each insert below, so all writes of
        /// one import share the caller's transaction.
        /// </summary>
        private DbTransaction Transaction { get; set; }
        /// <summary>
        /// Only the value 'S' turns on the dome fields; null or any other character leaves them
        /// unset.
        /// </summary>
        private char? Dome { get; }
        private FatMovimentoCapaModulo ModuloFatMovimentoCapa { get; }
        /// <summary>
        /// Replaced with a fresh instance on each CarregarCTe call. MontarParametrosComplementares
        /// and GravarNF call it, so they only work after CarregarCTe has created it.
        /// </summary>
        public FatBelrorixNotaFiscalModulo BelrorixNotaFiscal { get; set; }
        /// <summary>
        /// Created together with BelrorixNotaFiscal and used only after the commit, to record the
        /// success message.
        /// </summary>
        private FatBelrorixLogModulo moduloLog { get; set; }

        #endregion Propriedades

        #region Construtor

        /// <summary>
        /// Passes a null context to the full constructor.
        /// </summary>
        public FatImportaCTeModulo(int empresa, int revenda, string tipoXML, char? dome) : this(empresa: empresa, revenda: revenda, tipoXML: tipoXML, dome: dome, _dbContext: null) { }

        public FatImportaCTeModulo(int empresa, int revenda, string tipoXML, char? dome, IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            Empresa = empresa;
            Revenda = revenda;
            TipoXML = tipoXML;
            Dome = dome;
            // Built from the DbContext property after the base constructor has run, so the
            // cross-reference update uses the same context as the other writes.
            ModuloFatMovimentoCapa = new FatMovimentoCapaModulo(DbContext);
        }

        #endregion Construtor

        #region Gravar Cte

        /// <summary>
        /// Returns true once the data is committed and the financial generation has been called.
        /// Any failed lookup, parse or insert along the way throws a BeltaroException (or a parse
        /// exception) before the commit is reached. The commit goes through DbContext and not
        /// through the transaction parameter, which is only stored for the inserts.
        /// </summary>
        public bool CarregarCTe(cteProc cte, string xml, DbTransaction transaction, FatBelrorixNotaFiscalRequestDadosLog retornoLog)
        {
            // Stored before any insert, because CadastrarCEP, CadastrarEmitente, GravarNF,
            // GravarOperacaoNF and GravarItensNF all pass it on.
            Transaction = transaction;
            BelrorixNotaFiscal = new FatBelrorixNotaFiscalModulo();
            moduloLog = new FatBelrorixLogModulo();
            // Must run after BelrorixNotaFiscal is created, since parsing DATA_HORA_NOTA goes
            // through that instance.
            FatTagsComplementaresELModel tagsE = ObterTagsComplementaresCTe(cte);
            // Validation runs before the first insert, so rejected tags stop the import before any
            // CEP or client row is written.
            BelrorixNotaFiscal.ValidarParametros(tagsEL: tagsE, empresa: Empresa, revenda: Revenda);
            // The CEP comes before the client because CadastrarEmitente copies its Cep, Cidade,
            // TipoVia and Bairro, and GravarNF reads its UF.
            FatCEPModel cep = CadastrarCEP(cte.CTe.infCte.emit);
            int cliente = CadastrarEmitente(cte.CTe.infCte.emit, cep, xml);
            // The returned header holds the number, series, transaction and counter that the
            // operation and item writes are keyed by.
            FatMovimentoCapaDadosModel capa = GravarNF(cte, cep, cliente, tagsE, retornoLog);
            // Throws when the CT-e has no normal-service block or no cargo quantities. By then the
            // header has already been written inside the open transaction.
            TCTeInfCteInfCTeNorm informacoesCte = ObterInformacoesDetalhadasDoCte(cte);
            GravarOperacaoNF(capa: capa,tagsEL: tagsE, doc: cte, informacoesCte: informacoesCte);
            var itemGravado = GravarItensNF(cliente: cliente, capa: capa, doc: cte, tagsE: tagsE, informacoesCte: informacoesCte);

            if (itemGravado)
            {
                // The commit comes before the success log and the financial generation, so the
                // note stays recorded even if either of those later calls throws.
                DbContext.CommitTransaction();
                moduloLog.SetRegistroDeErroDeImportacaoDoXML(Empresa, Revenda, capa.Contador, capa.TipoTransacao,
                "S", "", $"GRAVADA COM SUCESSO: NF {capa.NumeroNotaFiscal}-{capa.SerieNotaFiscal} Transação: {capa.TipoTransacao} Contador: {capa.Contador}", cte);
                // The note number and series are taken from the XML, while the counter,
                // transaction, operations and user come from the header that was written. CnpjCpf
                // is the issuer's document number.
                ParametrosGerarFinanceiroContabilizacao ParametrosGerarFinanceiroContabilizacao = new()
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    FatOperacao = capa.Fatoperacao.Value,
                    Operacao = (int)capa.Operacao.Value,
                    TipoIntegracao = "N",
                    Usuario = capa.Usuario.Value,
                    NroNota = cte.CTe.infCte.ide.nCT,
                    Serie = cte.CTe.infCte.ide.serie,
                    Contador = capa.Contador,
                    Transacao = capa.TipoTransacao,
                    CnpjCpf = cte.CTe.infCte.emit.Item
                };
                BelrorixNotaFiscal.GerarFinanceiroContabilizacao(ParametrosGerarFinanceiroContabilizacao);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes the header (FAT_OPERACAO, GER_OPERACAO and FAT_MOVIMENTO_CAPA) of the CT-e, as a
        /// transport document (model 57) whose other party is the carrier that issued it, and,
        /// when the ORIGEM tag is given, its cross reference.
        /// </summary>
        private FatMovimentoCapaDadosModel GravarNF(cteProc cte, FatCEPModel cep, int cliente, FatTagsComplementaresELModel tagsE, FatBelrorixNotaFiscalRequestDadosLog retornoLog)
        {
            TCTeInfCte infCte = cte.CTe.infCte;
            // protCTe may be absent. Every infProt read below is null-guarded, so an XML without a
            // protocol still imports, with empty protocol fields.
            TProtCTeInfProt infProt = cte.protCTe?.infProt;
            // The USUARIO tag value is resolved to an internal user id. That id builds the import
            // module and also appears in the cross-reference error message.
            int usuario = new MelveLin.Geral.Compartilhado.Modulo.GerUsuario().ObterUsuarioPeloCPF(tagsE.Usuario);
            var belrorixImportaNotaFiscalModulo = new FatBelrorixImportaNotaFiscalModulo(Empresa, Revenda, usuario, DbContext);
            FatImpostosCTeModel imposto = FatFuncoesXMLCTeModulo.ObtemICMSCTe(cte);
            // Parsed with the invariant culture, so "1234.56" reads as 1234.56 on any server
            // locale. The whole amount is counted as services and none as goods.
            decimal valorPrestacao = Convert.ToDecimal(infCte.vPrest.vTPrest, System.Globalization.CultureInfo.InvariantCulture);

            FatBelrorixNotaFiscalRequest capaNota = new()
            {
                Cliente = cliente,
                Status = 'F',
                DesContato = infCte.emit.xNome,
                // Transaction types that take expenses (UTILIZA_DESPESAS 'S') record the CT-e as
                // an expense note, as for the NF-e.
                ModalidadeNf = "S".Equals(BelrorixNotaFiscal.ValidaTipoModalidade(tagsE.TipoTransacao)) ? 'D' : 'L',
                NfeSituacao = 'A',
                ValorTotal = valorPrestacao,
                ValorTotalMercadoria = 0.00M,
                ValorTotalServicos = valorPrestacao,
                ValorTotalBaseIcms = imposto.vBC ?? 0.00M,
                ValorTotalIcms = imposto.vICMS ?? 0.00M,
                ValorIsento = imposto.CST == 40 ? valorPrestacao : 0.00M,
                TipoTransacao = tagsE.TipoTransacao,
                NumeroNota = infCte.ide.nCT,
                SerieNf = infCte.ide.serie,
                Contador = 0,
                ViaTransporte = new MelveLin.Modulo.Faturamento.FatViaTransporte(DbContext).ObterViaTransporte(),
                CodModeloNf = infCte.ide.mod,
                Observacao = infCte.compl?.xObs,
                DataEntradaSaida = tagsE.DataHoraNota ?? infCte.ide.dhEmi.ToDate(),
                DataDocumento = infCte.ide.dhEmi.ObterDataAnoMesDia(),
                DataProcessamento = DateTime.Now,
                Cancelar = 'C',
                // The Id is "CTe" followed by the 44-digit access key.
                ChaveNFe = infCte.Id.Replace("CTe", ""),
                FormaEnvio = 'N',
                Departamento = RetornarDepartamento(tagsE.Departamento.Value),
                NfeDtaHoraRecibo = string.IsNullOrWhiteSpace(infProt?.dhRecbto) ? (DateTime?)null : infProt.dhRecbto.ToDateTime(),
                Cstat = int.TryParse(infProt?.cStat, out int cStat) ? cStat : (int?)null,
                NfeXMotivo = infProt?.xMotivo,
                NfProtocoloEmissao = infProt?.nProt,
                NfeReciboSefaz = infProt?.Id != null ? string.Join("", infProt.Id.Split(new[] { 'I', 'D' }, StringSplitOptions.RemoveEmptyEntries)) : string.Empty,
                UfCliente = cep.UF,
                EhNotaConhec = 'S',
                OrigemPagamento = tagsE.OrigemPagamento
            };

            // Runs after the request is built and before it is saved, so any dome flags are stored
            // with the header.
            VerificarSeUsaDome(ref capaNota);

            // The tuple's first item is the saved header, or null on failure; the second is the
            // message placed in the exception.
            var resultado = belrorixImportaNotaFiscalModulo.GravaNFCapa(capaNota, tagsE.ValorCustoMedio, null, Transaction);
            if (resultado.Item1 == null)
                throw new BeltaroException($"Não foi possível cadastrar CT-e em FAT_MOVIMENTO_CAPA: {resultado.Item2}");

            FatMovimentoCapaDadosModel capa = resultado.Item1;

            // The caller's log object receives the header keys right after the insert, so they are
            // available even if a later step throws.
            retornoLog.NumeroNotaFiscal = capa.NumeroNotaFiscal;
            retornoLog.SerieNotaFiscal = capa.SerieNotaFiscal;
            retornoLog.TipoTransacao = capa.TipoTransacao;
            retornoLog.Contador = capa.Contador;

            // The cross reference can only be written once the header exists, because it is
            // located by the header's six key fields.
            if (tagsE.OrigemPagamento.HasValue)
            {
                long refCruzada = ObterReferenciaCruzada(tagsE.OrigemPagamento, usuario);
                ModuloFatMovimentoCapa.AtualizarRefCruzadaMovimentoCapa(refCruzada, capa.Empresa, capa.Revenda, capa.NumeroNotaFiscal, capa.SerieNotaFiscal, capa.TipoTransacao, capa.Contador);
            }

            return capa;
        }

        /// <summary>
        /// verifica se existe o parametro global que liga o utilizo do dome, e o arquivo tem que ser de pessoa juridica, e se 
        /// instalação está utilizando o dome.
        /// </summary>
        private void VerificarSeUsaDome(ref FatBelrorixNotaFiscalRequest capaNota)
        {
            // Both checks must pass before TipoXML is looked at; otherwise the request keeps its
            // default dome fields.
            if (Dome != null && Dome == 'S')
            {
                if (TipoXML.Equals("P"))
                {
                    capaNota.StatusEnvioDome = 'P';
                    capaNota.TipoProcessoDome = 'E';
                }
            }
        }

        /// <summary>
        /// Finds the FIN_REFCRUZADA number for this company, dealer and origin, with fixed type
        /// 'ND', operation 'LC' and billing type 'C'. The user id is only used in the error text.
        /// Throws [Erro 2954] when the scalar comes back null.
        /// </summary>
        private long ObterReferenciaCruzada(int? origem, int usuario)
        {
            const string query = @"SELECT
	                        fr.REFCRUZADA refCruzada
                        FROM
	                        FIN_REFCRUZADA fr
                        WHERE
	                        fr.EMPRESA = :Empresa
	                        AND fr.REVENDA = :Revenda
	                        AND fr.TIPO = 'ND'
	                        AND fr.TIPO_OPERACAO = 'LC'
	                        AND fr.TIPO_COBRANCA = 'C'
	                        AND fr.ORIGEM = :origem";

            // The anonymous object's member names match the :Empresa, :Revenda and :origem
            // placeholders in the query.
            var result = DbContext.ObterScalar<long?>(query, new { Empresa, Revenda, origem });

            if (!result.HasValue)
                throw new BeltaroException($"[Erro 2954] Não encontrou referência cruzada para os dados [EMPRESA: {Empresa}, REVENDA: {Revenda}, ORIGEM: {origem}, TIPO: 'ND', OPERAÇÃO: 'LC', TIPO COBRANÇA: 'C', USUÁRIO: {usuario}].");

            return result.Value;
        }

        /// <summary>
        /// Writes the payment condition (FAT_OPERACAO_CONDICAO) for the header. nCT must be numeric
        /// or long.Parse throws. Without a cobr block, an empty invoice model and an empty
        /// duplicate list are passed on.
        /// </summary>
        private void GravarOperacaoNF(FatMovimentoCapaDadosModel capa, FatTagsComplementaresELModel tagsEL, cteProc doc, TCTeInfCteInfCTeNorm informacoesCte)
        {
            long nCt = long.Parse(doc.CTe.infCte.ide.nCT);
            FatFaturaNFEModel faturaNFE = new();
            List<FatDuplicataNFEModel> duplicataNFEList = new();
            var belrorixImportaNotaFiscalModulo = new FatBelrorixImportaNotaFiscalModulo(Empresa, Revenda, capa.Usuario.Value, DbContext);

            if (informacoesCte.cobr != null)
            {
                faturaNFE = VerificarCobrancaFatura(informacoesCte);
                duplicataNFEList = MontarCobrancaDuplicata(informacoesCte);
            }

            // A condition already stored under the same header keys makes this method return
            // without writing, so a repeated call adds no second condition for that header.
            var NFFormaPagJaExiste = belrorixImportaNotaFiscalModulo.VerificarSeExisteFatOperacaoCondicaoBelrorix(Empresa, Revenda, capa.NumeroNotaFiscal, capa.SerieNotaFiscal, capa.TipoTransacao, capa.Contador, Transaction);

            if (NFFormaPagJaExiste > 0)
                return;

            // The amounts and operation come from the saved header, and the bank comes from the
            // BANCO tag (-1 when that text is not an integer). A false result becomes an
            // exception, so the commit is skipped.
            if (!belrorixImportaNotaFiscalModulo.GravaNFFormaPagamento(tagsEL.CondicaoPagamento, 
                                                                    capa.TotNotaFiscal.Value, 
                                                                    capa.Fatoperacao.Value, 
                                                                    tagsEL.Banco.Value, 
                                                                    faturaNFE, 
                                                                    duplicataNFEList,
                                                                    nCt,
                                                                    Transaction))
                throw new BeltaroException("Não foi possível inserir o registro na FAT_OPERACAO_CONDICAO");
        }

        /// <summary>
        /// Copies each fat field only when its text is not blank. For example, vOrig "1500.00"
        /// becomes 1500.00, while an empty vDesc leaves ValorDesconto at its default. It never
        /// returns null: a missing fat gives an empty model.
        /// </summary>
        private FatFaturaNFEModel VerificarCobrancaFatura(TCTeInfCteInfCTeNorm informacoesCte)
        {
            FatFaturaNFEModel fatFaturaNFEModel = null;

            if (informacoesCte.cobr.fat != null)
            {
                fatFaturaNFEModel = new FatFaturaNFEModel();

                if (!string.IsNullOrWhiteSpace(informacoesCte.cobr.fat.nFat))
                {
                    fatFaturaNFEModel.NroFatura = informacoesCte.cobr.fat.nFat;
                }
                if (!string.IsNullOrWhiteSpace(informacoesCte.cobr.fat.vOrig))
                {
                    fatFaturaNFEModel.ValorOrigem = decimal.Parse(informacoesCte.cobr.fat.vOrig, System.Globalization.CultureInfo.InvariantCulture);
                }
                if (!string.IsNullOrWhiteSpace(informacoesCte.cobr.fat.vDesc))
                {
                    fatFaturaNFEModel.ValorDesconto = decimal.Parse(informacoesCte.cobr.fat.vDesc, System.Globalization.CultureInfo.InvariantCulture);
                }
                if (!string.IsNullOrWhiteSpace(informacoesCte.cobr.fat.vLiq))
                {
                    fatFaturaNFEModel.ValorLiquido = decimal.Parse(informacoesCte.cobr.fat.vLiq, System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            return fatFaturaNFEModel ?? new FatFaturaNFEModel();
        }

        /// <summary>
        /// Builds one duplicate per dup entry, in XML order, and returns an empty list when there
        /// are none. vDup is parsed without a blank check, so a missing or non-numeric value
        /// throws. nDup and dVenc are copied only when present.
        /// </summary>
        private List<FatDuplicataNFEModel> MontarCobrancaDuplicata(TCTeInfCteInfCTeNorm informacoesCte)
        {
            List<FatDuplicataNFEModel> fatDuplicataNFE = new();

            if (informacoesCte.cobr.dup != null)
            {
                foreach (TCTeInfCteInfCTeNormCobrDup dup in informacoesCte.cobr.dup)
                {
                    FatDuplicataNFEModel fatDuplicataNFEModel = new()
                    {
                        ValorDuplicata = decimal.Parse(dup.vDup, System.Globalization.CultureInfo.InvariantCulture)
                    };

                    if (dup.nDup != null)
                    {
                        fatDuplicataNFEModel.NroDuplicata = dup.nDup;
                    }

                    if (dup.dVenc != null)
                    {
                        fatDuplicataNFEModel.DataVencimento = dup.dVenc.ObterDataAnoMesDia();
                    }

                    fatDuplicataNFE.Add(fatDuplicataNFEModel);
                }
            }

            return fatDuplicataNFE;
        }

        /// <summary>
        /// Scans infCte.Items for the normal-service block, matching the exact runtime type. If
        /// several match, the last one wins. The match is round-tripped through XML serialization
        /// into a typed TCTeInfCteInfCTeNorm. A missing block, missing infCarga or empty infQ array
        /// raises the "no items" exception.
        /// </summary>
        private static TCTeInfCteInfCTeNorm ObterInformacoesDetalhadasDoCte(cteProc doc)
        {
            TCTeInfCteInfCTeNorm data = null;

            foreach (object item in doc.CTe.infCte.Items)
            {
                if (item.GetType() == typeof(TCTeInfCteInfCTeNorm))
                {
                    data = SerializarDeserializarXml.Deserialize<TCTeInfCteInfCTeNorm>(SerializarDeserializarXml.Serialize<TCTeInfCteInfCTeNorm>(item));
                }
            }

            if (data == null || data.infCarga == null || data.infCarga.infQ == null || data.infCarga.infQ.Length == 0)
            {
                throw new BeltaroException("Não foram encontrados informações de itens no CT-e.");
            }

            return data;
        }

        /// <summary>
        /// Writes exactly one FAT_MOVIMENTO_DESC_LIVRE line for the CT-e, whatever the number of
        /// infQ entries. It has order 1, quantity 1, and its value is the full vTPrest, with the
        /// same CST 40 exemption rule as the header. The municipality codes of recipient and issuer
        /// must be numeric or int.Parse throws. The method returns true or throws.
        /// </summary>
        private bool GravarItensNF(int cliente, FatMovimentoCapaDadosModel capa, cteProc doc, FatTagsComplementaresELModel tagsE, TCTeInfCteInfCTeNorm informacoesCte)
        {
            int ordem = 1;
            var BelrorixImportaNotaFiscalModulo = new FatBelrorixImportaNotaFiscalModulo(Empresa, Revenda, capa.Usuario.Value, DbContext);

            FatImpostosCTeModel imposto = FatFuncoesXMLCTeModulo.ObtemICMSCTe(doc);

            // Passed as type 0 on the item.
            int? tipoNF = 0;

            FatBelrorixNotaFiscalDescLivreRequest belrorixNotaFiscalDescLivre = new()
            {
                Cliente = cliente,
                TipoTransacao = capa.TipoTransacao,
                NumeroNotaFiscal = capa.NumeroNotaFiscal,
                SerieNotaFiscal = capa.SerieNotaFiscal,
                Contador = capa.Contador,
                CodigoItem = informacoesCte.infCarga.proPred.Truncate(20),
                Descricao = informacoesCte.infCarga.xOutCat.Truncate(300),
                Quantidade = 1.00d,
                CodigoTributacao = imposto.CST,
                Ordem = ordem,
                OrigemMercadoria = null,
                ValorIcms = imposto.vICMS,
                BaseIcms = imposto.vBC,
                AliquotaIcms = imposto.pICMS.ToDouble(),
                TipoNF = tipoNF,
                ValorCustoMedio = 0.00M,
                EstoqueAtual = 0.00M,
                CustoEstoqueAtual = 0.00M,
                Marca = tagsE.Marca,
                Grupo = tagsE.Grupo.Value,
                Categoria = tagsE.Categoria.Value,
                GrupoDesconto = Convert.ToString(tagsE.GrupoDesconto),
                NCM = null,
                DtaEntradaSaida = DateTime.Now,
                UnidadeDeMedida = null,
                CodMunDest = int.Parse(doc.CTe.infCte.dest.enderDest.cMun),
                CodMunOrig = int.Parse(doc.CTe.infCte.emit.enderEmit.cMun),
                Tipo = 'S',
                CodEanGtin = null,
                CodEanTribGtin = null,
                TipoItem = 'S',
                ValorIsento = imposto.CST == 40 ? Convert.ToDecimal(doc.CTe.infCte.vPrest.vTPrest, System.Globalization.CultureInfo.InvariantCulture) : 0.00M,
                Valor = Convert.ToDecimal(doc.CTe.infCte.vPrest.vTPrest, System.Globalization.CultureInfo.InvariantCulture)
            };

            // The issuer's state enum is passed to the item write as its name text.
            var uf = doc.CTe.infCte.emit.enderEmit.UF.ToString();

            var resultGravaNFDescLivre = BelrorixImportaNotaFiscalModulo.GravaNFDescLivre(
                belrorixNotaFiscalDescLivre,
                0.00M,
                0.00M,
                0, 
                uf,
                capa.CodModeloNfUsofiscal,
                Transaction
            );

            // A null first item means the line was not stored. It becomes an exception so the
            // transaction is not committed.
            if (resultGravaNFDescLivre.Item1 == null)
                throw new BeltaroException("Não foi possui gravar FAT_MOVIMENTO_DESC_LIVRE para CT-e.");

            return true;
        }

        /// <summary>
        /// Each value is found by a case-insensitive match on xCampo using First. Every listed tag
        /// must therefore be present or First throws InvalidOperationException, and when a name
        /// repeats the first entry wins. Integer tags that fail to parse become -1; for example,
        /// CONDICAO_PAGAMENTO "abc" gives -1 and "12" gives 12. The decimal tags use
        /// Convert.ToDecimal, so non-numeric text throws FormatException.
        /// </summary>
        private FatTagsComplementaresELModel MontarParametrosComplementares(TCTeInfCteComplObsCont[] obsCont) =>
        new()
        {
            Usuario = long.TryParse(obsCont.First(x => x.xCampo.Equals("USUARIO", StringComparison.OrdinalIgnoreCase)).xTexto, out long usuario) ? usuario : -1,
            TipoTransacao = obsCont.First(x => x.xCampo.Equals("TIPO_TRANSACAO", StringComparison.OrdinalIgnoreCase)).xTexto,
            CondicaoPagamento = int.TryParse(obsCont.First(x => x.xCampo.Equals("CONDICAO_PAGAMENTO", StringComparison.OrdinalIgnoreCase)).xTexto, out int condicaoPagto) ? condicaoPagto : -1,
            ValorCustoMedio = Convert.ToDecimal(obsCont.First(x => x.xCampo.Equals("VALOR_CUSTO_MEDIO", StringComparison.OrdinalIgnoreCase)).xTexto, System.Globalization.CultureInfo.InvariantCulture),
            EstoqueAtual = Convert.ToDecimal(obsCont.First(x => x.xCampo.Equals("ESTOQUE_ATUAL", StringComparison.OrdinalIgnoreCase)).xTexto, System.Globalization.CultureInfo.InvariantCulture),
            CustoEstoqueAtual = Convert.ToDecimal(obsCont.First(x => x.xCampo.Equals("CUSTO_ESTOQUE_ATUAL", StringComparison.OrdinalIgnoreCase)).xTexto, System.Globalization.CultureInfo.InvariantCulture),
            Departamento = int.TryParse(obsCont.First(x => x.xCampo.Equals("DEPARTAMENTO", StringComparison.OrdinalIgnoreCase)).xTexto, out int depto) ? depto : -1,
            OrigemPagamento = int.TryParse(obsCont.First(x => x.xCampo.Equals("ORIGEM_PAGAMENTO", StringComparison.OrdinalIgnoreCase)).xTexto, out int origemPagto) ? origemPagto : -1,
            DataHoraNota = BelrorixNotaFiscal.ObterDataTagComplementar(obsCont.First(x => x.xCampo.Equals("DATA_HORA_NOTA", StringComparison.OrdinalIgnoreCase)).xTexto),
            Banco = int.TryParse(obsCont.First(x => x.xCampo.Equals("BANCO", StringComparison.OrdinalIgnoreCase)).xTexto, out int banco) ? banco : -1,
            Marca = obsCont.First(x => x.xCampo.Equals("MARCA", StringComparison.OrdinalIgnoreCase)).xTexto,
            Grupo = int.TryParse(obsCont.First(x => x.xCampo.Equals("GRUPO", StringComparison.OrdinalIgnoreCase)).xTexto, out int grupo) ? grupo : -1,
            Categoria = int.TryParse(obsCont.First(x => x.xCampo.Equals("CATEGORIA", StringComparison.OrdinalIgnoreCase)).xTexto, out int categoria) ? categoria : -1,
            GrupoDesconto = obsCont.First(x => x.xCampo.Equals("GRUPO_DESCONTO", StringComparison.OrdinalIgnoreCase)).xTexto,
        };

        /// <summary>
        /// Throws the "CTE sem TAG-Complementar" error when the ObsCont list is null. Otherwise all
        /// parsing is delegated to MontarParametrosComplementares.
        /// </summary>
        private FatTagsComplementaresELModel ObterTagsComplementaresCTe(cteProc doc)
        {
            if (doc.CTe.infCte.compl.ObsCont == null)
                throw new BeltaroException("CTE sem TAG-Complementar <ObsCont>");
            return MontarParametrosComplementares(doc.CTe.infCte.compl.ObsCont);
        }

        /// <summary>
        /// Returns the existing client found by the issuer's CNPJ/CPF, parsed as a long, so a
        /// second import from the same carrier creates no new record. Otherwise it registers a
        /// simplified client whose address pieces come from the CEP model and the XML. A returned
        /// id of zero or less throws [Erro 2814], with the whole XML in the message.
        /// </summary>
        private int CadastrarEmitente(TCTeInfCteEmit emitente, FatCEPModel cep, string xml)
        {
            int idCliente = new FatClienteModulo(DbContext).ObterCliente(long.Parse(emitente.Item), null);

            if (idCliente > 0)
                return idCliente;

            // A CPF gives person type 0 and a CNPJ gives 1. The TipoPessoa line below overrides
            // either with 3 when the issuer's state is "EX".
            int tipoPessoa = emitente.ItemElementName == ItemChoiceTypeCNPJCPF.CPF ? 0 : 1;
            ClienteSimplificadoModulo _clienteSimplificadoModulo = new ClienteSimplificadoModulo(DbContext);

            ParametrosCadastrarCliente parametros = new()
            {
                ObrigaCPFCNPJ = true,
                CEP = cep.Cep,
                Cidade = cep.Cidade,
                Clifor = 'F',
                TipoVia = cep.TipoVia,
                Bairro = cep.Bairro,
                Identidade = null,
                DDDCelular = null,
                Celular = null,
                VerificaTelefone = false,
                EmailCasa = null,
                BPVCategoria = false,
                Categoria = 2,
                Tipo = 'N',
                CNH = null,
                RamoAtividade = null,
                Ramal = null,
                PaisCelular = null,
                Regiao = null,
                OrigemCadastro = null,
                Segmento = null,
                UsuarioVendedor = 0,
                Empresa = Empresa,
                Revenda = Revenda,
                Departamento = null,
                DataNascimento = null,
                EstadoCivil = 0,
                ValidarCamposObrigatorios = false,
                EnderecoCobranca = 1,
                BloqueioCredito = '0',
                CaixaPostal = null,
                Fax = null,
                DDDFax = null,
                Observacao = null,
                CPFCNPJ = emitente.Item,
                InscricaoEstadual = emitente.IE,
                Nome = emitente.xNome,
                EmailTrabalho = null,
                Endereco = emitente.enderEmit.xLgr,
                Complemento = emitente.enderEmit.xCpl,
                Fantasia = emitente.xFant,
                InscricaoMunicipal = null,
                UF = emitente.enderEmit.UF.ToString(),
                TipoPessoa = emitente.enderEmit.UF.ToString().Equals("EX") ? 3 : tipoPessoa
            };

            idCliente = _clienteSimplificadoModulo.CadastrarClienteSimplificado(parametros, Transaction).Cliente;

            if (idCliente <= 0)
                throw new BeltaroException("[Erro 2814] Não foi possível gravar o cliente do arquivo [" + xml + "] no sistema.");

            return idCliente;
        }

        /// <summary>
        /// Looks the CEP up first, using 0 when the text is not an integer, and returns the stored
        /// row when one exists. Otherwise it builds a new row from the issuer's address, storing
        /// the municipality code cMun as the city and the "ROD" street type. That row is inserted
        /// inside the import transaction.
        /// </summary>
        private FatCEPModel CadastrarCEP(TCTeInfCteEmit emitente)
        {
            FatCEPModel cepModel = new FatCepModulo(DbContext).GetCEP(int.TryParse(emitente.enderEmit.CEP, out int cep) ? cep : 0, null);

            if (cepModel != null)
                return cepModel;

            cepModel = new FatCEPModel()
            {
                Cep = int.Parse(emitente.enderEmit.CEP),
                UF = emitente.enderEmit.UF.ToString(),
                Cidade = emitente.enderEmit.cMun,
                Logradouro = emitente.enderEmit.xLgr,
                Bairro = emitente.enderEmit.xBairro,
                TipoVia = new GerTipoviaModulo().ObterTipoVia("ROD").Tipovia
            };

            if (cepModel.Cep <= 0)
                throw new BeltaroException(cepModel.ToString());

            new FatCepModulo(DbContext).InsertCEP(cepModel, Transaction);

            return cepModel;
        }

        /// <summary>
        /// Returns whatever VerificarSeDepartamentoExiste yields for this company and dealer. The
        /// header stores it as a nullable department.
        /// </summary>
        private int? RetornarDepartamento(int departamento) =>
        new GerDepartamentoModulo().VerificarSeDepartamentoExiste(Empresa, Revenda, departamento);

        #endregion Gravar Cte
    }
}
