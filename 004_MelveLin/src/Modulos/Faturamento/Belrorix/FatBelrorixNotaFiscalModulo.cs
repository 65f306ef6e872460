/*
 * Imports fiscal XML files (NF-e, CT-e, cancellations, number voids and SPED) from folders
 * configured for each company and dealer, writes them into the billing tables, and then starts the
 * financial and accounting integration. GetXML walks every GER_REVENDA row with INTEGRACAO_EL =
 * 'S' and scans that row's Alterado folder as "A" and then its Proprio folder as "P". Each file is
 * typed by its name suffix, deserialized into one slot of a six-item tuple, checked against the
 * folder it sits in, and matched by CNPJ to a configured row. The writer for that type then runs
 * inside the shared Transaction property: CarregarXmlEL opens it on demand, writers commit, and
 * the catch blocks roll back, while GerarFinanceiroContabilizacao later opens its own transaction
 * on the same property. A typed file is normally moved to the row's Guarda folder on success or to
 * its Erro folder otherwise.
 */
#region Usings

using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Faturamento.NFE;
using MelveLin.DTO.Models.Faturamento.NFE.IMPOSTO.COFINS;
using MelveLin.DTO.Models.Faturamento.NFE.IMPOSTO.ICMS;
using MelveLin.DTO.Models.Faturamento.NFE.IMPOSTO.PIS;
using MelveLin.DTO.Models.Faturamento.SchemaCte_v400.procCTe;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Models.Belrorix;
using MelveLin.Faturamento.Models.Belrorix.procNFe;
using MelveLin.Faturamento.Models.SchemaNFe_v4_00.procInutNFe;
using MelveLin.Faturamento.Modulo.NFe;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using FW_Namespace = MelveLin.Financeiro.Modulos;

#endregion

namespace MelveLin.Modulos.Faturamento.Belrorix
{
    public partial class FatBelrorixNotaFiscalModulo : BaseModulo
    {
        private readonly MelveLin.Geral.Compartilhado.Modulos.Cadastro.ClienteSimplificadoModulo clienteSimplificadoModulo;
        /// <summary>
        /// Snapshot of the GER_REVENDA integration rows, taken once in the constructor. It supplies
        /// both the folders to scan and the CNPJ list every file is matched against, so
        /// configuration changes only take effect in a new instance.
        /// </summary>
        private readonly List<FatDiretorioELModel> empresasRevendas;
        private readonly MelveLin.Faturamento.Modulo.FatCepModulo fatCepModulo;
        private readonly MelveLin.Faturamento.Modulo.FatClienteModulo clienteModulo;
        /// <summary>
        /// Not readonly: GravarXmlCancelamentoFornecedor, GravarXmlCancelamento, GravarOperacaoNF
        /// and GravarItensNF each rebuild it with the user of the note being handled.
        /// ValidarSeCstEhDiferido uses whatever instance GravarItensNF assigned last.
        /// </summary>
        private MelveLin.Faturamento.Modulo.FatBelrorixImportaNotaFiscalModulo moduloImporta;
        private readonly MelveLin.Faturamento.Modulo.NFe.FatFuncoesXmlModulo fatBelrorixValidarXmlELModulo;
        private readonly MelveLin.Faturamento.Modulo.Belrorix.FatBelrorixLogModulo moduloLog;
        private readonly MelveLin.Modulo.Faturamento.FatViaTransporte moduloViaTransporte;
        private readonly MelveLin.Geral.Compartilhado.Modulo.GerUsuario moduloUsuario;
        private readonly MelveLin.Geral.Modulos.GerTipoviaModulo moduloTipoVia;
        private readonly MelveLin.Faturamento.Modulo.FatMovimentoCapaModulo moduloFatMovimentoCapa;
        private readonly MelveLin.CRM.Modulo.CacContatoModulo moduloContato;
        private readonly MelveLin.Oficina.Modulo.OfiParametroModulo ofiParametroModulo;
        private readonly MelveLin.Faturamento.Modulo.Belrorix.FatBelrorixImportaSpedModulo moduloSped;
        private readonly MelveLin.Faturamento.Modulo.Belrorix.FatBelrorixContabilModulo moduloContabilBelrorix;
        /// <summary>
        /// Transaction shared by every writer in this class. CarregarXmlEL opens it when it is not
        /// open, writers commit it, catch blocks roll it back, and GerarFinanceiroContabilizacao
        /// replaces it with a fresh one. Writers therefore commit their own work before calling the
        /// integration.
        /// </summary>
        private DbTransaction Transaction { get; set; }
        /// <summary>
        /// Passes a null context to the base constructor, so the base class decides which DbContext
        /// the queries below use.
        /// </summary>
        public FatBelrorixNotaFiscalModulo() : this(null)
        { }
        public FatBelrorixNotaFiscalModulo(MelveLin.Infra.Interfaces.IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            // Runs a database query while the object is being built. It needs DbContext to be
            // usable already, and any failure surfaces as a BeltaroException from the constructor.
            empresasRevendas = RetornarListaDeEmpresasRevendasDiretorios();
            clienteSimplificadoModulo = new MelveLin.Geral.Compartilhado.Modulos.Cadastro.ClienteSimplificadoModulo(DbContext);
            fatCepModulo = new MelveLin.Faturamento.Modulo.FatCepModulo(DbContext);
            clienteModulo = new MelveLin.Faturamento.Modulo.FatClienteModulo(DbContext);
            fatBelrorixValidarXmlELModulo = new MelveLin.Faturamento.Modulo.NFe.FatFuncoesXmlModulo();
            moduloLog = new MelveLin.Faturamento.Modulo.Belrorix.FatBelrorixLogModulo();
            moduloViaTransporte = new MelveLin.Modulo.Faturamento.FatViaTransporte();
            moduloUsuario = new MelveLin.Geral.Compartilhado.Modulo.GerUsuario();
            moduloTipoVia = new MelveLin.Geral.Modulos.GerTipoviaModulo(DbContext);
            moduloFatMovimentoCapa = new MelveLin.Faturamento.Modulo.FatMovimentoCapaModulo(DbContext);
            moduloContato = new MelveLin.CRM.Modulo.CacContatoModulo(DbContext);
            ofiParametroModulo = new MelveLin.Oficina.Modulo.OfiParametroModulo(DbContext);
            moduloSped = new MelveLin.Faturamento.Modulo.Belrorix.FatBelrorixImportaSpedModulo();
            moduloContabilBelrorix = new MelveLin.Faturamento.Modulo.Belrorix.FatBelrorixContabilModulo();
        }

        /// <summary>
        /// Parameter bag for GerarFinanceiroContabilizacao. GravarProc fills it with TipoIntegracao
        /// "N", and the two cancellation writers fill it with "C". The other fields are used to
        /// identify the note in the error log when the integration fails.
        /// </summary>
        public class ParametrosGerarFinanceiroContabilizacao
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public int FatOperacao { get; set; }
            public int Operacao { get; set; }
            public string TipoIntegracao { get; set; }
            public int Usuario { get; set; }
            public string NroNota { get; set; }
            public string Serie { get; set; }
            public int Contador { get; set; }
            public string Transacao { get; set; }
            public string CnpjCpf { get; set; }
        }

        /// <summary>
        /// Entry point for one import run. It mutates retornoLog so the log always carries the row
        /// currently being scanned. An exception escaping CarregarXmlEL, for example a blank folder
        /// or a failing SPED file, stops the remaining rows for this run.
        /// </summary>
        public void GetXML(FatBelrorixNotaFiscalRequestDadosLog retornoLog)
        {
            foreach (var empRev in empresasRevendas)
            {
                retornoLog.Empresa = empRev.Empresa;
                retornoLog.Revenda = empRev.Revenda;
                // The Alterado folder is scanned before the Proprio folder. The tipoXML letter
                // decides which party's CNPJ identifies the company: the recipient for "A" and the
                // issuer for "P".
                CarregarXmlEL(empRev.Alterado, empRev, "A", retornoLog);
                CarregarXmlEL(empRev.Proprio, empRev, "P", retornoLog);
            }
        }


        /// <summary>
        /// Returns the parsed tuple when the file type is allowed in this folder. It returns null
        /// when the file sits in the wrong folder or cannot be parsed, and both cases are logged
        /// against dirErro's company and dealer. A null result sends the file to the Erro folder.
        /// </summary>
        private Tuple<TNfeProc, TProcInutNFe, XmlDocument, InfSped, infNFe, cteProc> ValidarArquivoSeEstaNoDiretorioCorreto(FatDiretorioELModel dirErro, string tipoXML, string tipoDoArquivoXml, string arquivo)
        {
            try
            {
                // Deserialization happens before the folder rule, so a malformed file ends in the
                // catch block whatever folder it is in.
                Tuple<TNfeProc, TProcInutNFe, XmlDocument, InfSped, infNFe, cteProc> doc = SerializarXML(tipoDoArquivoXml, arquivo);
                bool fluxoCorreto = true;

                // The "A" folder refuses NFE, DEN and INUT files, and the "P" folder refuses
                // IMP-CAN, IMP and CTE files. Every other pairing passes, including CAN and SPED
                // in either folder.
                if (tipoXML.Equals("A"))
                {
                    if (tipoDoArquivoXml.Equals("NFE") || tipoDoArquivoXml.Equals("DEN"))
                    {
                        fluxoCorreto = false;
                        moduloLog.SetRegistroDeErroDeImportacaoDoXML(dirErro.Empresa, dirErro.Revenda, 0, null, "E", tipoXML, $"[Erro 2951] O arquivo XML [{arquivo}] se encontra no diretório errado. Favor, movê-lo para o mesmo diretório parametrizado em [Configuração -> Cadastros -> Empresas e Revendas -> NF-e -> Integração BELRORIX] campo [Diretório para consumo dos XML's: (PROC)]", doc.Item1);
                    }
                    else if (tipoDoArquivoXml.Equals("INUT"))
                    {
                        fluxoCorreto = false;
                        moduloLog.SetRegistroDeErroDeImportacaoDoXML(dirErro.Empresa, dirErro.Revenda, tipoXML, $"[Erro 2951] O arquivo XML [{arquivo}] se encontra no diretório errado. Favor, movê-lo para o mesmo diretório parametrizado em [Configuração -> Cadastros -> Empresas e Revendas -> NF-e -> Integração BELRORIX] campo [Diretório para consumo dos XML's: (PROC)]", doc.Item2);
                    }
                }
                else if (tipoXML.Equals("P"))
                {
                    if (tipoDoArquivoXml.Equals("IMP-CAN"))
                    {
                        fluxoCorreto = false;
                        moduloLog.SetRegistroDeErroDeImportacaoDoXML(dirErro.Empresa, dirErro.Revenda, tipoXML, $"[Erro 2950] O arquivo XML [{arquivo}] se encontra no diretório errado. Favor, movê-lo para o mesmo diretório parametrizado em [Configuração -> Cadastros -> Empresas e Revendas -> NF-e -> Integração BELRORIX] campo [Diretório para armazenar os XML's importados: (EXP)]", doc.Item5);
                    }
                    else if (tipoDoArquivoXml.Equals("IMP"))
                    {
                        fluxoCorreto = false;
                        moduloLog.SetRegistroDeErroDeImportacaoDoXML(dirErro.Empresa, dirErro.Revenda, 0, null, null, tipoXML, $"[Erro 2950] O arquivo XML [{arquivo}] se encontra no diretório errado. Favor, movê-lo para o mesmo diretório parametrizado em [Configuração -> Cadastros -> Empresas e Revendas -> NF-e -> Integração BELRORIX] campo [Diretório para armazenar os XML's importados: (EXP)]", doc.Item1);
                    }
    
                    else if (tipoDoArquivoXml.Equals("CTE"))
                    {
                        fluxoCorreto = false;
                        moduloLog.SetRegistroDeErroDeImportacaoDoXML(dirErro.Empresa, dirErro.Revenda, 0, null, "E", tipoXML, $"[Erro 2950] O arquivo XML [{arquivo}] se encontra no diretório errado. Favor, movê-lo para o mesmo diretório parametrizado em [Configuração -> Cadastros -> Empresas e Revendas -> NF-e -> Integração BELRORIX] campo [Diretório para armazenar os XML's importados: (EXP)]", doc.Item6);
                    }
                }
                // Only a misplaced file clears fluxoCorreto; a correctly placed file returns the
                // tuple exactly as SerializarXML built it.
                if (fluxoCorreto)
                    return doc;
                else
                    return null;
            }
            catch (Exception e)
            {
                var erroEstrutura = e.Message;

                // Looks for a "(line, column)" pair in the error text. For a message containing
                // "(12, 7)", group 1 is "12", so linha becomes "11" and the column is dropped.
                // Without a match, the raw message is logged unchanged.
                var padrao = @"\((\d+), (\d+)\)";
                Match correspondencia = RegexExtensions.Match(erroEstrutura, padrao);
                if (correspondencia.Success)
                {
                    string linha = ((correspondencia.Groups[1].Value).ToInt() - 1).ToString();
                    erroEstrutura = $"Erro na estrutura da nota. Este erro pode ter ocorrido pela nota não estar no padrão xsd da SEFAZ, verifique a linha " + linha + " do XML.";
                }

                // This log overload receives only company, dealer and text, so the entry carries
                // no parsed note data.
                moduloLog.SetRegistroDeErroDeImportacaoDoXML(dirErro.Empresa, dirErro.Revenda, erroEstrutura);
                return null;
            }
        }

        /// <summary>
        /// Processes every *.xml file in one folder. It types each file, validates its folder,
        /// matches it to a configured row by CNPJ, dispatches it to the writer for its type, and
        /// finally moves it to Guarda or Erro according to resultado.
        /// </summary>
        private void CarregarXmlEL(string diretorio, FatDiretorioELModel empRev, string tipoXML, FatBelrorixNotaFiscalRequestDadosLog retornoLog)
        {
            // A blank folder path throws [Erro 2946] here before any file is read.
            string[] aryXml = VerificarDiretorioOuArquivoSeExiste(diretorio);

            // Declared outside the file loop. The writer that handles a file sets it, and the move
            // at the end of that file reads it.
            bool resultado = false;
            for (int i = 0; i < aryXml.Length; i++)
            {
                string tipoDoArquivoXml = VerificarTipoXML(aryXml[i]);
                // Reset for each file. It counts the configured rows compared so far, and the
                // no-match error fires when it reaches the row count. With three rows and a CNPJ
                // matching the second, the count is 1 (no match, continue) and then 2 (match,
                // write, break). With no match at all, the third comparison reaches 3 and throws
                // [Erro 2918].
                int cnpjValidoCount = 0;

                string qtdEmpresaRev = empresasRevendas.Count.ToString();
                // A file whose name carries no known suffix is neither parsed nor moved, so it
                // stays in the folder and is seen again on every run.
                if (!string.IsNullOrWhiteSpace(tipoDoArquivoXml))
                {
                    Tuple<TNfeProc, TProcInutNFe, XmlDocument, InfSped, infNFe, cteProc> doc = ValidarArquivoSeEstaNoDiretorioCorreto(empRev, tipoXML, tipoDoArquivoXml, aryXml[i]);
                    // Unparseable or misplaced files go straight to the Erro folder without
                    // opening a transaction or trying any row.
                    if (doc == null || (doc.Item1 == null && doc.Item2 == null && doc.Item3 == null && doc.Item4 == null && doc.Item5 == null && doc.Item6 == null))
                    {
                        MoverArquivo(aryXml[i], empRev.Erro);
                        continue;
                    }

                    // Only IMP files found in the "A" folder are rewritten. The rewrite happens
                    // after parsing, so doc is unaffected, but the file later moved to Guarda or
                    // Erro is the rewritten one.
                    if (tipoXML.Equals("A") && tipoDoArquivoXml.Equals("IMP"))
                        AlterarEstruturaArquivo(aryXml[i], diretorio);

                    // Compares against all configured rows, not only empRev. A file can therefore
                    // be written for whichever row owns its CNPJ, while it is still moved using
                    // empRev's Guarda and Erro folders.
                    foreach (var item in empresasRevendas)
                    {
                        // A commit or rollback in a previous iteration ends the transaction, so a
                        // new one is opened before each comparison that needs it.
                        if (!VerificarSeTransacaoEstaAberta(Transaction))
                            Transaction = DbContext.BeginTrasaction();

                        retornoLog.DiretorioErro = empRev.Erro;
                        retornoLog.Arquivo = aryXml[i];

                        if (doc.Item1 != null)
                        {
                            // In the "A" folder the company is the NF-e recipient (dest); in the
                            // "P" folder it is the issuer (emit).
                            string cnpjArquivo = (tipoXML.Equals("A")) ? doc.Item1.NFe.infNFe.dest.Item : doc.Item1.NFe.infNFe.emit.Item;

                            cnpjValidoCount = (cnpjValidoCount + 1);
                            try
                            {
                                if (item.Cnpj.Equals(cnpjArquivo))
                                {
                                    resultado = GravarProc(doc.Item1, tipoXML, item, aryXml[i], retornoLog); // Carregar XML NFe
                                    break;
                                }
                                else
                                {
                                    if (cnpjValidoCount >= Convert.ToInt16(qtdEmpresaRev))
                                        throw new BeltaroException($"[Erro 2918] O CNPJ: [{cnpjArquivo}] do arquivo:[{aryXml[i]}] não foi encontrado na GER_REVENDA [Configuração -> Cadastros -> Empresas e Revendas].");
                                    continue;
                                }
                            }
                            catch (Exception e)
                            {
                                // Catches both write failures and the [Erro 2918] no-match error.
                                // It logs, rolls back and moves on to the next row, so a failed
                                // write on a matching row does not end the comparisons with the
                                // remaining rows.
                                moduloLog.SetRegistroDeErroDeImportacaoDoXML(item.Empresa, item.Revenda, retornoLog.Contador, retornoLog.TipoTransacao, "E", "P", $"Erro no método [{nameof(GravarProc)}]. [{e.Message}]", doc.Item1, "I");
                                DbContext.RollbackTransaction();
                                resultado = false;
                                continue;
                            }
                        }
                        else if (doc.Item2 != null)
                        {
                            // Void files are matched on the CNPJ inside the SEFAZ void response,
                            // whichever folder they came from.
                            string cnpjArquivo = doc.Item2.retInutNFe.infInut.CNPJ;

                            cnpjValidoCount = (cnpjValidoCount + 1);
                            try
                            {
                                if (cnpjArquivo.Equals(item.Cnpj))
                                {
                                    resultado = GravarProcInut(doc.Item2, item.Empresa, item.Revenda, aryXml[i], item.Dome);
                                    break;
                                }
                                else
                                {
                                    if (cnpjValidoCount >= Convert.ToInt16(qtdEmpresaRev))
                                        throw new BeltaroException($"[Erro 2918] O CNPJ: [{cnpjArquivo}] do arquivo:[{aryXml[i]}] não foi encontrado na GER_REVENDA [Configuração -> Cadastros -> Empresas e Revendas].");
                                    continue;
                                }
                            }
                            catch (Exception e)
                            {
                                moduloLog.SetRegistroDeErroDeImportacaoDoXML(item.Empresa, item.Revenda, "P", $"Erro no método [{nameof(GravarProcInut)}]. [{e.Message}]", doc.Item2);
                                DbContext.RollbackTransaction();
                                resultado = false;
                                continue;
                            }
                        }
                        else if (doc.Item3 != null)
                        {
                            // Cancellation files are matched on the first CNPJ element anywhere in
                            // the document, with no check of which element it belongs to.
                            string cnpjArquivo = doc.Item3.GetElementsByTagName("CNPJ")[0].InnerText;

                            cnpjValidoCount = (cnpjValidoCount + 1);
                            try
                            {
                                if (cnpjArquivo.Equals(item.Cnpj))
                                {
                                    resultado = GravarXmlCancelamento(doc.Item3, tipoXML, item.Empresa, item.Revenda, item.Dome, aryXml[i]); // Carregar XML Cancelamento
                                    break;
                                }
                                else
                                {
                                    if (cnpjValidoCount >= Convert.ToInt16(qtdEmpresaRev))
                                        throw new BeltaroException($"[Erro 2918] O CNPJ: [{cnpjArquivo}] do arquivo:[{aryXml[i]}] não foi encontrado na GER_REVENDA [Configuração -> Cadastros -> Empresas e Revendas].");
                                    continue;
                                }
                            }
                            catch (Exception e)
                            {
                                moduloLog.SetRegistroDeErroDeImportacaoDoXML(item.Empresa, item.Revenda, "E", "P", $"Erro no método [{nameof(GravarXmlCancelamento)}]. [{e.Message}]", doc.Item3, "I");
                                DbContext.RollbackTransaction();
                                resultado = false;
                                continue;
                            }
                        }
                        else if (doc.Item4 != null)
                        {
                            // SPED files skip CNPJ matching. The importer receives the whole row
                            // list, the transaction is committed, and the loop ends after the
                            // first row.
                            try
                            {
                                resultado = moduloSped.CarregarSpedEL(doc.Item4, empresasRevendas, aryXml[i]);

                                DbContext.CommitTransaction();
                                break;
                            }
                            catch (Exception e)
                            {
                                // On failure the file is moved to Erro and the error is rethrown
                                // without a rollback. This ends the scan of the remaining files
                                // and rows, and the exception propagates out of GetXML.
                                MoverArquivo(aryXml[i], empRev.Erro);
                                throw new BeltaroException(e.Message);
                            }
                        }
                        else if (doc.Item5 != null)
                        {
                            cnpjValidoCount = (cnpjValidoCount + 1);
                            try
                            {
                                // Supplier cancellation files carry their CNPJ directly on the
                                // parsed model, so it is read inline rather than into cnpjArquivo.
                                if (doc.Item5.CNPJ.Equals(item.Cnpj))
                                {
                                    resultado = GravarXmlCancelamentoFornecedor(doc.Item5, item.Empresa, item.Revenda, aryXml[i]); // Carregar XML Cancelamento
                                    break;
                                }
                                else
                                {
                                    if (cnpjValidoCount >= Convert.ToInt16(qtdEmpresaRev))
                                        throw new BeltaroException($"[Erro 2918] O CNPJ: [{doc.Item5.CNPJ}] do arquivo:[{aryXml[i]}] não foi encontrado na GER_REVENDA [Configuração -> Cadastros -> Empresas e Revendas].");
                                    continue;
                                }
                            }
                            catch (Exception e)
                            {
                                moduloLog.SetRegistroDeErroDeImportacaoDoXML(item.Empresa, item.Revenda, "P", $"Erro no método [{nameof(GravarXmlCancelamentoFornecedor)}]. [{e.Message}]", doc.Item5);
                               DbContext.RollbackTransaction();
                                resultado = false;
                                continue;
                            }
                        }
                        else if (doc.Item6 != null)
                        {
                            // For CT-e the company is the recipient (dest) in the "A" folder and
                            // the sender (rem) in the "P" folder.
                            string cnpjArquivo = (tipoXML.Equals("A")) ? doc.Item6.CTe.infCte.dest.Item : doc.Item6.CTe.infCte.rem.Item;

                            cnpjValidoCount = (cnpjValidoCount + 1);

                            try
                            {
                                if (item.Cnpj.Equals(cnpjArquivo))
                                {
                                    // A CT-e importer is built for each match and is handed the
                                    // shared Transaction and log object, so committing that work
                                    // is left to CarregarCTe.
                                    var modulo = new MelveLin.Modulos.Faturamento.FatImportaCTeModulo(item.Empresa, item.Revenda, tipoXML, item.Dome, DbContext);
                                    resultado = modulo.CarregarCTe(doc.Item6, aryXml[i], Transaction, retornoLog); // Carregar XML CTe

                                    break;
                                }
                                else
                                {
                                    if (cnpjValidoCount >= Convert.ToInt16(qtdEmpresaRev))
                                        throw new BeltaroException($"[Erro 2918] O CNPJ: [{cnpjArquivo}] do arquivo:[{aryXml[i]}] não foi encontrado na GER_REVENDA [Configuração -> Cadastros -> Empresas e Revendas].");
                                    continue;
                                }
                            }
                            catch (Exception e)
                            {
                                moduloLog.SetRegistroDeErroDeImportacaoDoXML(item.Empresa, item.Revenda, retornoLog.Contador, retornoLog.TipoTransacao, "E", tipoXML, e.Message, doc.Item6, "I");
                                DbContext.RollbackTransaction();
                                resultado = false;
                                continue;
                            }
                        }
                    }

                    // The file is moved only once all rows have been tried. Any successful writer
                    // sends it to Guarda; a failure or no match sends it to Erro.
                    if (!resultado)
                        MoverArquivo(aryXml[i], empRev.Erro);
                    else
                        MoverArquivo(aryXml[i], empRev.Guarda);
                }
            }
        }



        /// <summary>
        /// Cancels a supplier (entry) note identified by its access key. It checks that the note
        /// exists, is not already cancelled and passes the accounting check, then cancels its
        /// billing records, commits, and runs the financial and accounting integration with type
        /// "C".
        /// </summary>
        private bool GravarXmlCancelamentoFornecedor(infNFe doc, int empresa, int revenda, string arquivo)
        {
            // The note date is mandatory. It is parsed with pt-BR culture, so day-first text is
            // expected, and a parse failure surfaces to CarregarXmlEL's catch block.
            string data = doc.data;
            bool resultado = false;

            if (String.IsNullOrWhiteSpace(data))
                throw new BeltaroException("Data da nota não informado no arquivo xml [" + arquivo + "].");

            // An unparseable number becomes 0; the series, model, CNPJs and key are copied as
            // text.
            FatXmlCancelamentoELModel xml = new FatXmlCancelamentoELModel
            {
                NumeroNota = long.TryParse(doc.numero, out long numeroNota) ? numeroNota : 0,
                SerieNota = doc.serie,
                ModeloNota = doc.modelo,
                DataNota = DateTime.Parse(doc.data, new CultureInfo("pt-BR"), DateTimeStyles.AssumeLocal),
                Cnpj = doc.CNPJ,
                CnpjEmitente = doc.CNPJ_EMIT,
                InscricaoEmitente = doc.IE_EMIT,
                TipoTransacao = doc.tpTrans,
                ChaveNfe = doc.chvNFe
            };

            // Rejects only when both identifiers are missing. A positive number with a blank
            // series, or a series with number 0, passes.
            if (xml.NumeroNota <= 0 && String.IsNullOrWhiteSpace(xml.SerieNota))
                throw new BeltaroException("Número ou Série da NF do arquivo xml [" + arquivo + "] não informado.");

            // VerificaNotaCancelada returns "C" only when a row with that key already has status
            // C. A repeated cancellation file is therefore rejected before any update.
            if (VerificaNotaCancelada(empresa, revenda, xml.ChaveNfe, Transaction).Equals("C"))
                throw new BeltaroException("NFe cancelada anteriomente");

            // Searches the current transaction for an authorized supplier note with this access
            // key. The error below uses the file's number and series because no note was found.
            FatMovimentoNfeCapaBaseModel notaFiscalMovimentoCapa = moduloFatMovimentoCapa.VerificarSeNfeDeFornecedorAutorizadaExistePelaChave(empresa, revenda, xml.ChaveNfe, Transaction);

            if (notaFiscalMovimentoCapa == null)
                throw new BeltaroException($"[Erro e2826] Não encontrou a NF [{xml.NumeroNota}-{xml.SerieNota}] do arquivo [{arquivo}] no sistema.");

            // Com o objetivo de cancelar o registro em FAT_MOVIMENTO_CAPA para os documentos de entrada
            // a influencia de uma importação de uma NF desta forma oferece o vinculo do importado
            // com o XML de entrada. sendo assim necessário efetuar e chamar o método da importação
            if (notaFiscalMovimentoCapa.DtaSaidaEntrada == null ||
                notaFiscalMovimentoCapa.Operacao.GetValueOrDefault(0) <= 0 ||
                notaFiscalMovimentoCapa.Cliente.GetValueOrDefault(0) <= 0)
                throw new BeltaroException($"[Erro belrorix0004] A NF [{xml.NumeroNota}-{xml.SerieNota}] não possui um das informações [OPERAÇÃO:{notaFiscalMovimentoCapa.Operacao}, CLIENTE:{notaFiscalMovimentoCapa.Cliente} ou DTA_ENTRADA_SAIDA:{notaFiscalMovimentoCapa.DtaSaidaEntrada}].");

            // The importer is rebuilt with the user recorded on the note, so the cancellation runs
            // under that user rather than any earlier one.
            moduloImporta = new MelveLin.Faturamento.Modulo.FatBelrorixImportaNotaFiscalModulo(empresa, revenda, notaFiscalMovimentoCapa.Usuario.Value, DbContext);
            // The accounting check must pass before anything is changed; a false result aborts
            // with no update.
            if (!moduloContabilBelrorix.VerificarContabilidadeSePodeCancelarNf(empresa, revenda, notaFiscalMovimentoCapa.Cliente.Value, (int)notaFiscalMovimentoCapa.Operacao.Value, notaFiscalMovimentoCapa.DtaSaidaEntrada.Value, arquivo))
                throw new BeltaroException($"Não foi possível cancelar o registro da FAT_MOVIMENTO_CAPA");

            // Atualizar as faturas e duplicatas e cancelar o registro da fatura
            moduloImporta.CancelarRegistroNfeTerceiro(xml.NumeroNota, xml.SerieNota, notaFiscalMovimentoCapa.FatOperacao.Value, notaFiscalMovimentoCapa.Condicao.Value, notaFiscalMovimentoCapa.TipoTransacao, Transaction);
            // Commits before the integration because GerarFinanceiroContabilizacao begins a new
            // transaction on the same property.
            DbContext.CommitTransaction();
            resultado = true;

            // TipoIntegracao "C" marks a cancellation. Here CnpjCpf receives the note's client
            // code, not a document number, and it is only used in the failure log.
            var paramsFinContab = new ParametrosGerarFinanceiroContabilizacao
            {
                Empresa = empresa,
                Revenda = revenda,
                FatOperacao = notaFiscalMovimentoCapa.FatOperacao.Value,
                Operacao = (int)notaFiscalMovimentoCapa.Operacao.Value,
                TipoIntegracao = "C",
                Usuario = notaFiscalMovimentoCapa.Usuario.Value,
                NroNota = notaFiscalMovimentoCapa.NumeroNotaFiscal.ToString(),
                Serie = notaFiscalMovimentoCapa.SerieNotaFiscal,
                Contador = notaFiscalMovimentoCapa.Contador,
                Transacao = notaFiscalMovimentoCapa.TipoTransacao,
                CnpjCpf = notaFiscalMovimentoCapa.Cliente.ToString()
            };
            //Funçao para processar Integração CONTABIL e FINANCEIRA
            GerarFinanceiroContabilizacao(paramsFinContab);
            // Returns true once the cancellation is committed. The boolean from the integration is
            // ignored, so integration failures show up only in its log entry.
            return resultado;
        }

        /// <summary>
        /// Cancels an authorized note from a cancellation event XML. It reads the key, protocol,
        /// reason and event time from tags, runs the same existence, already-cancelled and
        /// accounting checks as the supplier path, cancels and commits, logs success, and then runs
        /// the "C" integration.
        /// </summary>
        private bool GravarXmlCancelamento(XmlDocument doc, string tipoXML, int empresa, int revenda, char? dome, string arquivo)
        {
            char? finalidadeNfe = null;
            char? indFim = null;

            // Only when the dealer's Dome flag is 'S' does the cancellation receive 'P' and 'E'
            // for these two values; otherwise both are passed as null.
            if (dome == 'S')
            {
                finalidadeNfe = 'P';
                indFim = 'E';
            }

            // Takes the second chNFe element. With fewer than two, the XmlNodeList indexer returns
            // null and reading InnerText throws, which CarregarXmlEL's catch block logs.
            string chaveNfe = (doc.GetElementsByTagName("chNFe"))[1].InnerText;

            if (String.IsNullOrWhiteSpace(chaveNfe))
                throw new BeltaroException("[Erro 2812] A NF-e não existe na base de dados ou não está autorizada.");

            if (VerificaNotaCancelada(empresa, revenda, chaveNfe, Transaction).Equals("C"))
                throw new BeltaroException("NFe cancelada anteriomente");

            var notaFiscalMovimentoCapa = moduloFatMovimentoCapa.VerificarSeNfeAutorizadaExistePelaChave(empresa, revenda, chaveNfe, Transaction) ??
                                          throw new BeltaroException($"[Erro belrorix0003] Não foi possível cancelar/encontrar a nota através da chave nf-e do XML [{arquivo}] de cancelamento. Favor, verifique se a chave da tag está correta. Caso não, ajuste e reprocesse o arquivo XML novamente. Conteúdo da tag <chNFe> [{chaveNfe}].");

            // The protocol also comes from the second matching element, while the justification
            // and event time come from the first.
            var numeroProtocolo = (doc.GetElementsByTagName("nProt"))[1].InnerText;
            var motivoCancelamento = (doc.GetElementsByTagName("xJust"))[0].InnerText;
            var dataCancelamento = (doc.GetElementsByTagName("dhRegEvento"))[0].InnerText;

            DateTime dataCanc = dataCancelamento.ObterDataAnoMesDia();

            // Operation, client and entry/exit date are required because the accounting check and
            // the integration both read their values.
            if (notaFiscalMovimentoCapa.DtaSaidaEntrada == null ||
                notaFiscalMovimentoCapa.Operacao.GetValueOrDefault(0) <= 0 ||
                notaFiscalMovimentoCapa.Cliente.GetValueOrDefault(0) <= 0)
                throw new BeltaroException($"[Erro belrorix0004] A NF [{notaFiscalMovimentoCapa.NumeroNotaFiscal}-{notaFiscalMovimentoCapa.SerieNotaFiscal}] não possui um das informações [OPERAÇÃO:{notaFiscalMovimentoCapa.Operacao}, CLIENTE:{notaFiscalMovimentoCapa.Cliente} ou DTA_ENTRADA_SAIDA:{notaFiscalMovimentoCapa.DtaSaidaEntrada}].");

            if (!moduloContabilBelrorix.VerificarContabilidadeSePodeCancelarNf(notaFiscalMovimentoCapa.Empresa, notaFiscalMovimentoCapa.Revenda, notaFiscalMovimentoCapa.Cliente.Value, (int)notaFiscalMovimentoCapa.Operacao.Value, notaFiscalMovimentoCapa.DtaSaidaEntrada.Value, arquivo))
                throw new BeltaroException($"[Erro 2817] Títulos não encontrados para a NF [{notaFiscalMovimentoCapa.NumeroNotaFiscal}-{notaFiscalMovimentoCapa.SerieNotaFiscal}] do arquivo [{arquivo}].");

            // CancelarRegistroNfeAutorizada must report at least one affected row; zero raises
            // [Erro 2816] and the caller rolls back.
            moduloImporta = new MelveLin.Faturamento.Modulo.FatBelrorixImportaNotaFiscalModulo(empresa, revenda, notaFiscalMovimentoCapa.Usuario.Value, DbContext);
            int resultadoCancelRegistro = moduloImporta.CancelarRegistroNfeAutorizada(notaFiscalMovimentoCapa, numeroProtocolo, finalidadeNfe, indFim, motivoCancelamento, dataCanc, Transaction);
            if (resultadoCancelRegistro > 0)
            {
                DbContext.CommitTransaction();
                string logResultado = $"CANCELAMENTO GRAVADO COM SUCESSO: NF {notaFiscalMovimentoCapa.NumeroNotaFiscal}-{notaFiscalMovimentoCapa.SerieNotaFiscal} Transação: {notaFiscalMovimentoCapa.TipoTransacao} Contador: {notaFiscalMovimentoCapa.Contador}";
                // The success entry is written after the commit while passing the same Transaction
                // object.
                moduloLog.SetRegistroDeErroDeImportacaoDoXML(empresa, revenda, "S", tipoXML, logResultado, doc, "I", Transaction);
            }
            else
                throw new BeltaroException($"[Erro 2816] Não foi possível atualizar o status da nota [NF:{notaFiscalMovimentoCapa.NumeroNotaFiscal}-{notaFiscalMovimentoCapa.SerieNotaFiscal}] do arquivo [{arquivo}].");

            // Same parameter set as the supplier path, but CnpjCpf carries the client code taken
            // through Cliente.Value.
            FatBelrorixNotaFiscalModulo.ParametrosGerarFinanceiroContabilizacao paramsFinContab = new FatBelrorixNotaFiscalModulo.ParametrosGerarFinanceiroContabilizacao
            {
                Empresa = empresa,
                Revenda = revenda,
                FatOperacao = notaFiscalMovimentoCapa.FatOperacao.Value,
                Operacao = (int)notaFiscalMovimentoCapa.Operacao.Value,
                TipoIntegracao = "C",
                Usuario = notaFiscalMovimentoCapa.Usuario.Value,
                NroNota = notaFiscalMovimentoCapa.NumeroNotaFiscal.ToString(),
                Serie = notaFiscalMovimentoCapa.SerieNotaFiscal,
                Contador = notaFiscalMovimentoCapa.Contador,
                Transacao = notaFiscalMovimentoCapa.TipoTransacao,
                CnpjCpf = notaFiscalMovimentoCapa.Cliente.Value.ToString()
            };

            //Funçao para processar Integração CONTABIL e FINANCEIRA
            GerarFinanceiroContabilizacao(paramsFinContab);

            return true;
        }


        /// <summary>
        /// Records a SEFAZ number-void response in the void table. It returns false, without
        /// throwing, when the year, series, start number or model cannot be read, and throws [Erro
        /// 2811] when the same void already exists.
        /// </summary>
        private bool GravarProcInut(TProcInutNFe doc, int empresa, int revenda, string arquivo, char? dome)
        {
            char? statusEnvioDome = null;

            // The Dome flag only controls whether the record is marked 'P' for sending; otherwise
            // it stays null.
            if (dome == 'S')
            {
                statusEnvioDome = 'P';
            }

            // The XML carries a two-digit year, so "20" is prefixed: "24" becomes 2024.
            // Non-numeric text yields 0, which the check below turns into a false return.
            int ano = int.TryParse(string.Format("20" + doc.retInutNFe.infInut.ano).Trim(), out int anoValido) ? anoValido : 0;
            string serie = doc.retInutNFe.infInut.serie;
            long.TryParse(doc.retInutNFe.infInut.nNFIni, out long nroInicial);
            // The model enum value "Item55" maps to 55 and any other value maps to 65, so TryParse
            // here always succeeds.
            int modelo = int.TryParse(doc.retInutNFe.infInut.mod.ToString().Equals("Item55") ? "55" : "65", out int modeloValido) ? modeloValido : 0;

            // These early returns throw nothing and write no log, so CarregarXmlEL simply moves
            // the file to Erro.
            if (ano <= 0)
                return false;

            if (String.IsNullOrWhiteSpace(serie))
                return false;
            
            if (nroInicial <= 0)
                return false;

            if (modelo <= 0)
                return false;

            // The final number is set equal to the start number, so each imported void covers
            // exactly one note number.
            long nroFinal = nroInicial;

            // The duplicate check uses company, dealer, number range, series, model and year.
            if (moduloFatMovimentoCapa.VerificarSeNfeJaFoiInutilizada(empresa, revenda, nroInicial, nroFinal, serie, modelo, ano) > 0)
                throw new BeltaroException($"[Erro 2811] O arquivo XML [{arquivo}] já foi importado anteriormente.");

            // The file is read again from disk so that its full XML can be stored as UTF-8 bytes
            // alongside the parsed fields.
            XmlDocument xmlNode = SerializarDeserializarXml.ConverterXml(arquivo);

            FatInutilizaNumerosNfeBelrorixModel dados = new FatInutilizaNumerosNfeBelrorixModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Ano = ano,
                Serie = serie,
                NroInicial = nroInicial,
                NroFinal = nroFinal,
                Justificativa = doc.retInutNFe.infInut.xMotivo,
                DataHoraProcessado = Convert.ToDateTime(doc.retInutNFe.infInut.dhRecbto),
                Protocolo = doc.retInutNFe.infInut.nProt,
                XmlNota = System.Text.Encoding.UTF8.GetBytes(xmlNode.OuterXml),
                Modelo = modelo,
                DataHoraSolicitado = Convert.ToDateTime(doc.retInutNFe.infInut.dhRecbto),
                StatusEnvioDome = statusEnvioDome
            };

            // This importer is built with user 0 because a void has no note user to attribute it
            // to.
            var moduloImportaInutilizacao = new MelveLin.Faturamento.Modulo.FatBelrorixImportaNotaFiscalModulo(empresa, revenda, 0, DbContext);

            moduloImportaInutilizacao.CriarRegistroFatInutilizaNumeroNfe(dados, Transaction);

            string logResultado = $"INUTILIZACAO GRAVADA COM SUCESSO: Nro Inicial {nroInicial} Nro Final: {nroFinal}";

            // The success entry is written inside the transaction and committed together with the
            // void record.
            moduloLog.SetRegistroDeErroDeImportacaoDoXML(empresa, revenda, "A", logResultado, doc, Transaction);
            DbContext.CommitTransaction();

            return true;
        }

        /// <summary>
        /// Imports one NF-e proc. It parses the obsCont tags, validates them, then saves the CEP
        /// and client, the note header, the payment condition and the items, then adjusts the
        /// header's exempt or other values, commits, logs success, and runs the "N" integration.
        /// Any throw before the commit is rolled back by CarregarXmlEL.
        /// </summary>
        private bool GravarProc(TNfeProc doc, string tipoXML, FatDiretorioELModel reg, string arquivo, FatBelrorixNotaFiscalRequestDadosLog retornoLog)
        {
            // Everything downstream reads these tags, so a missing obsCont group or a bad decimal
            // tag stops the import before any write.
            var tagsEL = ObterTagsComplementaresEL(doc, arquivo);
            ValidarParametros(tagsEL, reg.Empresa, reg.Revenda);

            // The CEP comes first because CadastrarCliente copies city, district and street type
            // from it for non-foreign parties.
            var cep = CadastrarCEP(doc, tipoXML, tagsEL);
            var clienteId = CadastrarCliente(doc, tipoXML, cep, reg.Empresa, reg.Revenda, arquivo, tagsEL);
            // GravarNF lives in another part of this partial class; a null header aborts the
            // import.
            FatMovimentoCapaDadosModel capa = GravarNF(doc, reg, clienteId, tipoXML, tagsEL, arquivo, retornoLog);
            if (capa == null)
                throw new BeltaroException("Não foi possível cadastrar NF-e em FAT_MOVIMENTO_CAPA");

            // Returns true without writing when the payment condition row already exists for this
            // note.
            var resultadoFatOperacao = GravarOperacaoNF(reg.Empresa, reg.Revenda, capa, tagsEL, doc);
            if (!resultadoFatOperacao)
                throw new BeltaroException("Não foi possível incluir FAT_OPERACAO_CONDICAO");


            // An empty item list is treated as failure even if the header was written, so the
            // whole transaction is rolled back.
            List<FatMovimentoDescLivreModel> dados = GravarItensNF(reg.Empresa, reg.Revenda, clienteId, capa, doc, tagsEL, tipoXML);
            if (dados == null || dados.Count <= 0)
                throw new BeltaroException("Não foi possível incluir FAT_MOVIMENTO_DESC_LIVRE");

            // Atualizar VAL_OUTROS e VAL_ISENTO da Capa
            FatBelrorixNotaFiscalModulo.TotalImpostos tiposImpostosCapa = ConfereTotalIsentoOutros(capa.Empresa, capa.Revenda, (int)capa.NumeroNotaFiscal, capa.SerieNotaFiscal, capa.TipoTransacao, capa.Contador);
            if (tagsEL.GravarLogBelrorix.Equals("S"))
                moduloLog.SetRegistroDeErroDeImportacaoDoXML(capa.Empresa, capa.Revenda, 0, null, null, "", $"VALOR ISENTO: {tiposImpostosCapa.ValorIsento}, VALOR OUTROS: {tiposImpostosCapa.ValorOutros}, TIPO TRANSACAO: {capa.TipoTransacao}, CONTADOR: {capa.Contador}", doc);

            // Both sums are null only when there are no item rows; that case is just logged when
            // BELRORIX logging is enabled.
            if (tiposImpostosCapa.ValorIsento == null && tiposImpostosCapa.ValorOutros == null)
            {
                if (tagsEL.GravarLogBelrorix.Equals("S"))
                    moduloLog.SetRegistroDeErroDeImportacaoDoXML(capa.Empresa, capa.Revenda, 0, null, null, "", $"Valor de Isento e Outros zerado", doc);
            }
            // Only one header column is updated: exempt wins when positive, and other values are
            // used only when exempt is zero or null. With exempt 0 and other 15.3, VAL_OUTROS_ICMS
            // becomes 15.3; with both positive, only VAL_ISENTO changes.
            if (tiposImpostosCapa.ValorIsento.GetValueOrDefault(0d) > 0)
            {
                try { AtualizaValIsentoCapa(capa, tiposImpostosCapa.ValorIsento.GetValueOrDefault(0d), Transaction); }
                catch (Exception e)
                {
                    if (tagsEL.GravarLogBelrorix.Equals("S"))
                        moduloLog.SetRegistroDeErroDeImportacaoDoXML(capa.Empresa, capa.Revenda, 0, null, null, "", $"Erro ao atualizar valor isento capa: " + e.Message, doc);
                    throw new BeltaroException(e.Message);
                }
            }
            else if (tiposImpostosCapa.ValorOutros.GetValueOrDefault(0d) > 0)
            {
                try { AtualizaValOutrosCapa(capa, tiposImpostosCapa.ValorOutros.GetValueOrDefault(0d), Transaction); }
                catch (Exception e)
                {
                    if (tagsEL.GravarLogBelrorix.Equals("S"))
                        moduloLog.SetRegistroDeErroDeImportacaoDoXML(capa.Empresa, capa.Revenda, 0, null, null, "", $"Erro ao atualizar valor outros capa: " + e.Message, doc);
                    throw new BeltaroException(e.Message);
                }
            }

            // The commit happens only after the header adjustment, so a failed update leaves
            // nothing saved.
            DbContext.CommitTransaction();

            string logResultado = $"GRAVADA COM SUCESSO: NF {capa.NumeroNotaFiscal}-{capa.SerieNotaFiscal} Transação: {capa.TipoTransacao} Contador: {capa.Contador}";
            moduloLog.SetRegistroDeErroDeImportacaoDoXML(reg.Empresa, reg.Revenda, capa.Contador, capa.TipoTransacao, "S", tipoXML, logResultado, doc);

            // Funçao para processar Integração CONTABIL e FINANCEIRA
            string cnpjCpf = (tipoXML.Equals("A")) ? doc.NFe.infNFe.emit.Item : doc.NFe.infNFe.dest.Item;

            // CnpjCpf is the counterparty: the issuer for "A" files and the recipient for "P"
            // files, the opposite of the CNPJ used to match the row.
            FatBelrorixNotaFiscalModulo.ParametrosGerarFinanceiroContabilizacao paramsFinContab = new FatBelrorixNotaFiscalModulo.ParametrosGerarFinanceiroContabilizacao
            {
                Empresa = reg.Empresa,
                Revenda = reg.Revenda,
                FatOperacao = capa.Fatoperacao.Value,
                Operacao = (int)capa.Operacao.Value,
                TipoIntegracao = "N",
                Usuario = capa.Usuario.Value,
                NroNota = capa.NumeroNotaFiscal.ToString(),
                Serie = capa.SerieNotaFiscal,
                Contador = capa.Contador,
                Transacao = capa.TipoTransacao,
                CnpjCpf = cnpjCpf
            };

            GerarFinanceiroContabilizacao(paramsFinContab);

            return true;
        }

        /// <summary>
        /// Finds or creates the CEP of the counterparty: the issuer for "A" files and the recipient
        /// for "P" files. It returns null only for a foreign address (UF "EX").
        /// </summary>
        private FatCEPModel CadastrarCEP(TNfeProc doc, string tipoXML, FatTagsComplementaresELModel tagsEL)
        {
            // This trace entry is always written under company 1 and dealer 1, whatever row is
            // being imported.
            if (tagsEL.GravarLogBelrorix.Equals("S"))
                moduloLog.SetRegistroDeErroDeImportacaoDoXML(1, 1, 0, null, null, "", "Entrou em Cadastrar CEP", doc);

            string ufStr = (tipoXML.Equals("A")) ? doc.NFe.infNFe.emit.enderEmit.UF.ToString() : doc.NFe.infNFe.dest.enderDest.UF.ToString();

            // Foreign addresses have no Brazilian CEP; CadastrarCliente's "EX" branch never reads
            // the null result.
            if (ufStr.Equals("EX"))
                return null;

            var cepParam = (tipoXML.Equals("A")) ? doc.NFe.infNFe.emit.enderEmit.CEP : doc.NFe.infNFe.dest.enderDest.CEP;

            if (cepParam == null)
                throw new BeltaroException("O XML não possui a TAG de CEP");

            var cep = cepParam;

            // Text that is not numeric is looked up as CEP 0.
            FatCEPModel cepEl = fatCepModulo.GetCEP(int.TryParse(cep, out int cepNumber) ? cepNumber : 0);
            if (cepEl != null)
                return cepEl;

            // The issuer branch uses int.Parse, which throws on non-numeric text, while the
            // recipient branch falls back to 0.
            if (tipoXML.Equals("A"))
            {
                cepEl = new FatCEPModel
                {
                    Cep = int.Parse(doc.NFe.infNFe.emit.enderEmit.CEP),
                    UF = doc.NFe.infNFe.emit.enderEmit.UF.ToString(),
                    Cidade = doc.NFe.infNFe.emit.enderEmit.cMun,
                    Logradouro = doc.NFe.infNFe.emit.enderEmit.xLgr,
                    Bairro = doc.NFe.infNFe.emit.enderEmit.xBairro
                };
            }
            else
            {
                cepEl = new FatCEPModel
                {
                    Cep = int.TryParse(doc.NFe.infNFe.dest.enderDest.CEP, out int cepValido) ? cepValido : 0,
                    UF = doc.NFe.infNFe.dest.enderDest.UF.ToString(),
                    Cidade = doc.NFe.infNFe.dest.enderDest.cMun,
                    Logradouro = doc.NFe.infNFe.dest.enderDest.xLgr,
                    Bairro = doc.NFe.infNFe.dest.enderDest.xBairro,
                };
            }

            // Every new CEP gets the street type found for code "ROD", looked up on each call.
            cepEl.TipoVia = moduloTipoVia.ObterTipoVia("ROD").Tipovia;

            // A CEP of 0 is not inserted but is still returned, so the client still receives its
            // city and district.
            if (cepEl.Cep > 0)
                fatCepModulo.InsertCEP(cepEl, Transaction);

            return cepEl;
        }

        /// <summary>
        /// Returns the existing client id for the counterparty document, or creates a simplified
        /// client from the XML. For foreign parties it then stores the passport number and foreign
        /// flag, and it throws [Erro 2814] when the creation yields no id.
        /// </summary>
        private int CadastrarCliente(TNfeProc doc, string tipoXML, FatCEPModel cep, int empresa, int revenda, string arquivo, FatTagsComplementaresELModel tagsEL)
        {
            if (tagsEL.GravarLogBelrorix.Equals("S"))
                moduloLog.SetRegistroDeErroDeImportacaoDoXML(empresa, revenda, 0, null, null, "", "Entrou em CadastrarCliente", doc);

            // An existing client is reused as is; none of its data is refreshed from the XML.
            var clienteId = ValidarClienteEstrangerio(doc, tipoXML);
            if (clienteId > 0)
                return clienteId;

            // Fixed defaults for the simplified registration; the party-specific fields are filled
            // in below.
            ParametrosCadastrarCliente parametros = new ParametrosCadastrarCliente()
            {
                ObrigaCPFCNPJ = false,
                Clifor = (tipoXML.Equals("A")) ? 'F' : 'C',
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
                Empresa = empresa,
                Revenda = revenda,
                Departamento = null,
                DataNascimento = null,
                EstadoCivil = 0,
                ValidarCamposObrigatorios = false,
                EnderecoCobranca = 1,
                BloqueioCredito = '0',
                CaixaPostal = null,
                Fax = null,
                DDDFax = null,
                Observacao = null
            };

            // "A" files register the issuer with 'F', including the trade name; "P" files register
            // the recipient with 'C', using its e-mail and repeating the name as the trade name.
            if (tipoXML.Equals("A"))
            {
                parametros.CPFCNPJ = doc.NFe.infNFe.emit.Item;
                parametros.InscricaoEstadual = doc.NFe.infNFe.emit.IE;
                parametros.Nome = doc.NFe.infNFe.emit.xNome;
                parametros.EmailTrabalho = null;
                parametros.Endereco = doc.NFe.infNFe.emit.enderEmit.xLgr;
                parametros.Complemento = doc.NFe.infNFe.emit.enderEmit.xCpl;
                parametros.Fantasia = doc.NFe.infNFe.emit.xFant;
                parametros.InscricaoMunicipal = doc.NFe.infNFe.emit.IM;
                parametros.UF = doc.NFe.infNFe.emit.enderEmit.UF.ToString();
                parametros.NroPassaporte = doc.NFe.infNFe.emit.Item;
            }
            else
            {
                parametros.CPFCNPJ = doc.NFe.infNFe.dest.Item;
                parametros.InscricaoEstadual = doc.NFe.infNFe.dest.IE;
                parametros.Nome = doc.NFe.infNFe.dest.xNome;
                parametros.EmailTrabalho = doc.NFe.infNFe.dest.email;
                parametros.Endereco = doc.NFe.infNFe.dest.enderDest.xLgr;
                parametros.Complemento = doc.NFe.infNFe.dest.enderDest.xCpl;
                parametros.Fantasia = parametros.Nome;
                parametros.InscricaoMunicipal = doc.NFe.infNFe.dest.IM;
                parametros.UF = doc.NFe.infNFe.dest.enderDest.UF.ToString();
                parametros.NroPassaporte = doc.NFe.infNFe.dest.Item;
            }

            // A foreign party is saved as person type 3 with an all-zero document. The XML
            // document field must then hold a passport, and null or the all-zero value is refused.
            if (parametros.UF.Equals("EX"))
            {
                parametros.TipoPessoa = 3;
                parametros.ClienteEstrangeiro = "S";
                parametros.CPFCNPJ = "00000000000";
                if (parametros.NroPassaporte == null || parametros.NroPassaporte == "00000000000")
                    throw new BeltaroException("UF de Exterior - obrigatório tag idEstrangeiro");
            }
            else
            {
                // More than 11 characters means a 14-digit CNPJ (type 1); otherwise it is treated
                // as an 11-digit CPF (type 0).
                parametros.TipoPessoa = (parametros.CPFCNPJ.Length > 11) ? 1 : 0;

                // cep cannot be null here because CadastrarCEP returns null only for UF "EX",
                // which takes the other branch.
                parametros.CEP = cep.Cep;
                parametros.Cidade = cep.Cidade;
                parametros.Bairro = cep.Bairro;
                parametros.TipoVia = cep.TipoVia;
            }

            clienteId = clienteSimplificadoModulo.CadastrarClienteSimplificado(parametros, Transaction).Cliente;

            if (clienteId <= 0)
                throw new BeltaroException(String.Format("[Erro 2814] Não foi possível gravar o cliente do arquivo [{0}] no sistema.", arquivo));
            else
            {
                // The simplified registration received the all-zero document, so the passport and
                // foreign flag are written afterwards; zero updated rows aborts the import.
                if (parametros.UF.Equals("EX"))
                {
                    if (AtualizaClienteEstrangeiro(clienteId, parametros.NroPassaporte, parametros.ClienteEstrangeiro, Transaction) <= 0)
                        throw new BeltaroException("Erro ao atualizar cadastro de estrangeiro");
                }
            }
            return clienteId;
        }

        /// <summary>
        /// Looks up the counterparty among existing clients: by passport for UF "EX", otherwise by
        /// the numeric CNPJ or CPF. long.Parse throws on non-numeric text.
        /// </summary>
        private int ValidarClienteEstrangerio(TNfeProc doc, string tipoXml)
        {
            int clienteId;
            if (tipoXml.Equals("A"))
            {
                if (doc.NFe.infNFe.emit.enderEmit.UF.ToString().Equals("EX"))
                    clienteId = ObterClienteIdEstrangeiro(doc.NFe.infNFe.emit.Item, Transaction);
                else
                    clienteId = clienteModulo.ObterCliente(long.Parse(doc.NFe.infNFe.emit.Item));
            }
            else
            {
                if (doc.NFe.infNFe.dest.enderDest.UF.ToString().Equals("EX"))
                    clienteId = ObterClienteIdEstrangeiro(doc.NFe.infNFe.dest.Item, Transaction);
                else
                    clienteId = clienteModulo.ObterCliente(long.Parse(doc.NFe.infNFe.dest.Item));
            }

            return clienteId;
        }

        /// <summary>
        /// Reads the cross reference for a company, dealer and origin with fixed type 'ND',
        /// operation 'LC' and charge type 'C'. It throws [Erro 2954] when none exists; usuario only
        /// appears in that message.
        /// </summary>
        private long ObterReferenciaCruzada(int empresa, int revenda, int? origem, int usuario, DbTransaction transaction = null)
        {
            string sql =
                @"SELECT
	                        fr.REFCRUZADA refCruzada
                        FROM
	                        FIN_REFCRUZADA fr
                        WHERE
	                        fr.EMPRESA = :empresa
	                        AND fr.REVENDA = :revenda
	                        AND fr.TIPO = 'ND'
	                        AND fr.TIPO_OPERACAO = 'LC'
	                        AND fr.TIPO_COBRANCA = 'C'
	                        AND fr.ORIGEM = :origem";

            var refCruzada = DbContext.ObterScalar<long?>(sql, new { empresa, revenda, origem }, transaction);

            // ObterScalar is asked for long? so that a missing row comes back as null and can be
            // told apart from a stored value.
            if (refCruzada == null)
                throw new BeltaroException($"[Erro 2954] Não encontrou referência cruzada para os dados [EMPRESA: {empresa}, REVENDA: {revenda}, ORIGEM: {origem}, TIPO: 'ND', OPERAÇÃO: 'LC', TIPO COBRANÇA: 'C', USUÁRIO: {usuario}].");

            return refCruzada.Value;
        }

        /// <summary>
        /// Builds the invoice model from cobr/fat. Absent groups or blank fields leave the matching
        /// properties unset, and an XML without cobr yields an empty model.
        /// </summary>
        private static FatFaturaNFEModel ObterFatura(TNfeProc doc)
        {
            var model = new FatFaturaNFEModel();

            if (doc.NFe.infNFe.cobr != null && doc.NFe.infNFe.cobr.fat != null)
            {
                if (!String.IsNullOrWhiteSpace(doc.NFe.infNFe.cobr.fat.nFat))
                    model.NroFatura = doc.NFe.infNFe.cobr.fat.nFat;

                // Amounts are parsed with the invariant culture, so "1234.56" is read with a dot
                // as the decimal separator.
                if (!String.IsNullOrWhiteSpace(doc.NFe.infNFe.cobr.fat.vOrig))
                    model.ValorOrigem = decimal.Parse(doc.NFe.infNFe.cobr.fat.vOrig, CultureInfo.InvariantCulture);

                if (!String.IsNullOrWhiteSpace(doc.NFe.infNFe.cobr.fat.vDesc))
                    model.ValorDesconto = decimal.Parse(doc.NFe.infNFe.cobr.fat.vDesc, CultureInfo.InvariantCulture);

                if (!String.IsNullOrWhiteSpace(doc.NFe.infNFe.cobr.fat.vLiq))
                    model.ValorLiquido = decimal.Parse(doc.NFe.infNFe.cobr.fat.vLiq, CultureInfo.InvariantCulture);
            }

            return model;
        }

        /// <summary>
        /// Converts each cobr/dup entry into an instalment model and returns an empty list when
        /// there is none.
        /// </summary>
        private static List<FatDuplicataNFEModel> ObterDuplicata(TNfeProc doc)
        {
            var duplicatas = new List<FatDuplicataNFEModel>();
            if (doc.NFe.infNFe.cobr != null && doc.NFe.infNFe.cobr.dup != null)
            {
                foreach (var dup in doc.NFe.infNFe.cobr.dup)
                {
                    // vDup is parsed unconditionally, so a missing or malformed instalment value
                    // throws; number and due date are optional.
                    var duplicata = new FatDuplicataNFEModel
                    {
                        ValorDuplicata = decimal.Parse(dup.vDup, CultureInfo.InvariantCulture)
                    };

                    if (dup.nDup != null)
                        duplicata.NroDuplicata = dup.nDup;

                    if (dup.dVenc != null)
                        duplicata.DataVencimento = dup.dVenc.ObterDataAnoMesDia();

                    duplicatas.Add(duplicata);
                }
            }

            return duplicatas;
        }

        /// <summary>
        /// Converts each pag/detPag entry into a payment model and returns an empty list when pag
        /// is absent.
        /// </summary>
        private static List<FatPagamentoNFEModel> ObterPagamento(TNfeProc doc)
        {
            var pagamentos = new List<FatPagamentoNFEModel>();

            if (doc.NFe.infNFe.pag != null)
            {
                foreach (var detPag in doc.NFe.infNFe.pag.detPag)
                {
                    // indPag "Item0" maps to '0' and any other value to '1'; the card group is
                    // converted only when present.
                    var pagamento = new FatPagamentoNFEModel
                    {
                        TipoPagamento = detPag.tPag,
                        ValorPagamento = decimal.Parse(detPag.vPag, CultureInfo.InvariantCulture),
                        IndentificadorPagamento = (detPag.indPag.ToString().Equals("Item0")) ? '0' : '1',
                        DescricaoPagamento = detPag.xPag,
                        GrupoCartao = ObterDadosDoGrupoDeCartao(detPag.card)
                    };

                    pagamentos.Add(pagamento);
                }
            }

            return pagamentos;
        }

        /// <summary>
        /// Makes sure the note has its payment condition record. It returns true right away when
        /// one already exists for this note, series, transaction type and counter, which makes a
        /// reimport skip this step, and otherwise writes it through GravaNFFormaPagamento.
        /// </summary>
        private bool GravarOperacaoNF(int empresa, int revenda, FatMovimentoCapaDadosModel capa, FatTagsComplementaresELModel tagsEL, TNfeProc doc)
        {
            if (tagsEL.GravarLogBelrorix.Equals("S"))
                moduloLog.SetRegistroDeErroDeImportacaoDoXML(empresa, revenda, 0, null, null, "", "Entrou em GravarOperacaoNF", doc);

            long nroNota = (long.Parse(doc.NFe.infNFe.ide.nNF));

            var fatura = ObterFatura(doc);

            var duplicata = ObterDuplicata(doc);

            List<FatPagamentoNFEModel> listaPagamento = ObterPagamento(doc);

            // Rebuilt with the header's user so the payment condition is recorded under that user.
            moduloImporta = new MelveLin.Faturamento.Modulo.FatBelrorixImportaNotaFiscalModulo(empresa, revenda, capa.Usuario.Value, DbContext);

            if (moduloImporta.VerificarSeExisteFatOperacaoCondicaoBelrorix(empresa, revenda, nroNota, capa.SerieNotaFiscal, capa.TipoTransacao, capa.Contador, Transaction) > 0)
                return true;
            if (tagsEL.GravarLogBelrorix.Equals("S"))
                moduloLog.SetRegistroDeErroDeImportacaoDoXML(empresa, revenda, 0, null, null, "", $"Entrar em GravaNFFormaPagamento", doc);

            // The condition, bank and header total come from the obsCont tags and the saved
            // header; the invoice and instalments come from the XML.
            if (!moduloImporta.GravaNFFormaPagamento(tagsEL.CondicaoPagamento, capa.TotNotaFiscal.Value, capa.Fatoperacao.Value, tagsEL.Banco.Value, fatura, duplicata, nroNota, Transaction))
                throw new BeltaroException("Não foi possível inserir o registro na FAT_OPERACAO_CONDICAO");

            return true;
        }

        /// <summary>
        /// Converts the card subgroup of a payment; null stays null. tpIntegra "Item1" maps to '1'
        /// and any other value to '2'.
        /// </summary>
        private static FatCartaoNFEModel ObterDadosDoGrupoDeCartao(TNFeInfNFePagDetPagCard cartao)
        {
            if (cartao == null)
                return null;

            var model = new FatCartaoNFEModel
            {
                TipoIntegracaoPagamento = (cartao.tpIntegra.ToString().Equals("Item1")) ? '1' : '2'
            };

            if (!String.IsNullOrWhiteSpace(cartao.cAut))
                model.AutorizaoCartao = cartao.cAut;

            if (!String.IsNullOrWhiteSpace(cartao.CNPJ))
                model.Cnpj = cartao.CNPJ;

            if (!String.IsNullOrWhiteSpace(cartao.tBand))
                model.TipoBandeira = cartao.tBand;

            return model;
        }

        /// <summary>
        /// Inserts one free-description line per det item and returns the saved rows. It also runs
        /// the deferred-ICMS header update for CST 51 items and throws on the first line that fails
        /// to save.
        /// </summary>
        private List<FatMovimentoDescLivreModel> GravarItensNF(int empresa, int revenda, int cliente, FatMovimentoCapaDadosModel capa, TNfeProc doc, FatTagsComplementaresELModel tagsEL, string tipoXML)
        {
            if (tagsEL.GravarLogBelrorix.Equals("S"))
                moduloLog.SetRegistroDeErroDeImportacaoDoXML(empresa, revenda, 0, null, null, "", "Entrou em GravarItensNF", doc);

            // Line order starts at 1 and follows the det array order.
            int ordem = 1;
            // Running totals are passed to every insert, so item n sees the sum of items 1 to n
            // rather than only its own values.
            decimal totalBase = 0.00M;
            decimal totalBaseSt = 0.00M;
            double totQuantidade = 0.00;
            List<FatMovimentoDescLivreModel> resultado = new List<FatMovimentoDescLivreModel>();

            long nroNotaFiscal = (long.Parse(doc.NFe.infNFe.ide.nNF));
            // The ISSQN group is taken once for the whole document. When it has a service code,
            // every item is saved as a service, with no item code, NCM or ICMS values.
            TNFeInfNFeDetImpostoISSQN ISSQN = FatFuncoesXmlModulo.RetornarISSQN(doc);

            for (var contItens = 0; contItens < doc.NFe.infNFe.det.Length; contItens++)
            {
                FatPisAliqModel pisAliq = FatFuncoesXmlModulo.ObterPisAliqDaNF(doc.NFe.infNFe.det[contItens]);
                FatCofinsAliqModel cofinsAliq = FatFuncoesXmlModulo.ObterCofinsAliqDaNF(doc.NFe.infNFe.det[contItens]);
                FatIcmsModel icms = FatFuncoesXmlModulo.ObtemICMSNF(doc.NFe.infNFe.det[contItens]);

                if (tagsEL.GravarLogBelrorix.Equals("S"))
                    moduloLog.SetRegistroDeErroDeImportacaoDoXML(empresa, revenda, 0, null, null, "", $"CST: {icms.Cst}, ", doc);

                // For service documents the line gets tax code 90, types 'S'/'S' and the
                // document's total service value; otherwise it gets the item's ICMS CST, types
                // 'I'/'L' and its unit, origin and NCM.
                FatBelrorixNotaFiscalDescLivreRequest itemNota = new FatBelrorixNotaFiscalDescLivreRequest
                {
                    Cliente = cliente,
                    TipoTransacao = capa.TipoTransacao,
                    NumeroNotaFiscal = nroNotaFiscal,
                    SerieNotaFiscal = capa.SerieNotaFiscal,
                    Contador = capa.Contador,
                    DtaEntradaSaida = capa.DtaEntradaSaida,
                    CodigoItem = (ISSQN != null && !String.IsNullOrWhiteSpace(ISSQN.cServico)) ? null : doc.NFe.infNFe.det[contItens].prod.cProd,
                    Descricao = doc.NFe.infNFe.det[contItens].prod.xProd,
                    Quantidade = Convert.ToDouble(doc.NFe.infNFe.det[contItens].prod.qCom, CultureInfo.InvariantCulture),
                    Valor = Convert.ToDecimal(doc.NFe.infNFe.det[contItens].prod.vUnCom, CultureInfo.InvariantCulture),
                    CodigoTributacao = (ISSQN != null && !String.IsNullOrWhiteSpace(ISSQN.cServico)) ? 90 : icms.Cst,
                    Ordem = ordem++,
                    Tipo = (ISSQN != null && !String.IsNullOrWhiteSpace(ISSQN.cServico)) ? 'S' : 'I',
                    TipoItem = (ISSQN != null && !String.IsNullOrWhiteSpace(ISSQN.cServico)) ? 'S' : 'L',
                    UnidadeDeMedida = (ISSQN != null && !String.IsNullOrWhiteSpace(ISSQN.cServico)) ? null : doc.NFe.infNFe.det[contItens].prod.uCom,
                    CodEanGtin = doc.NFe.infNFe.det[contItens].prod.cEAN,
                    CodEanTribGtin = doc.NFe.infNFe.det[contItens].prod.cEANTrib,
                    OrigemMercadoria = (ISSQN != null && !String.IsNullOrWhiteSpace(ISSQN.cServico)) ? 0 : icms.Orig,
                    ValorIcms = (ISSQN != null && !String.IsNullOrWhiteSpace(ISSQN.cServico)) ? 0.00M : icms.VIcms,
                    BaseIcms = (ISSQN != null && !String.IsNullOrWhiteSpace(ISSQN.cServico)) ? 0.00M : icms.VBC,
                    AliquotaIcms = (ISSQN != null && !String.IsNullOrWhiteSpace(ISSQN.cServico)) ? 0 : icms.PIcms,
                    TipoNF = (doc.NFe.infNFe.ide.tpNF.ToString().Equals("Item0")) ? 0 : 1,
                    ValorCustoMedio = tagsEL.ValorCustoMedio != null ? tagsEL.ValorCustoMedio : 0.00M,
                    EstoqueAtual = tagsEL.EstoqueAtual != null ? tagsEL.EstoqueAtual : 0.00M,
                    CustoEstoqueAtual = tagsEL.CustoEstoqueAtual != null ? tagsEL.CustoEstoqueAtual : 0.00M,
                    Marca = tagsEL.Marca,
                    Grupo = tagsEL.Grupo.Value,
                    Categoria = tagsEL.Categoria.Value,
                    GrupoDesconto = Convert.ToString(tagsEL.GrupoDesconto),
                    NCM = (ISSQN != null && !String.IsNullOrWhiteSpace(ISSQN.cServico)) ? null : (long?)long.Parse(doc.NFe.infNFe.det[contItens].prod.NCM),
                    InssBase = tagsEL.InssBase,
                    InssAliq = tagsEL.InssAliq,
                    InssValor = tagsEL.InssValor,
                    RatBase = tagsEL.RatBase,
                    RatAliq = tagsEL.RatAliq,
                    RatValor = tagsEL.RatValor,
                    SenarBase = tagsEL.SenarBase,
                    SenarAliq = tagsEL.SenarAliq,
                    SenarValor = tagsEL.SenarValor,
                    ValorTotalServico = (ISSQN != null && !String.IsNullOrWhiteSpace(ISSQN.cServico)) ? decimal.Parse(doc.NFe.infNFe.total.ISSQNtot.vServ, CultureInfo.InvariantCulture) : 0.00M,
                    cServico = (ISSQN != null && !String.IsNullOrWhiteSpace(ISSQN.cServico)) ? ISSQN.cServico : null,
                    vBcISSQN = (ISSQN != null && !String.IsNullOrWhiteSpace(ISSQN.cServico)) ? Convert.ToDecimal(ISSQN.vBC, CultureInfo.InvariantCulture) : 0.00M,
                    vAliqISSQN = (ISSQN != null && !String.IsNullOrWhiteSpace(ISSQN.cServico)) ? Convert.ToDouble(ISSQN.vAliq, CultureInfo.InvariantCulture) : 0.00,
                    vISSQN = (ISSQN != null && !String.IsNullOrWhiteSpace(ISSQN.cServico)) ? Convert.ToDecimal(ISSQN.vISSQN, CultureInfo.InvariantCulture) : 0.00M,
                    cMunFG = (ISSQN != null && !String.IsNullOrWhiteSpace(ISSQN.cServico)) ? long.Parse(ISSQN.cMunFG) : 0,
                    Desconto = !String.IsNullOrWhiteSpace(doc.NFe.infNFe.det[contItens].prod.vDesc) ? decimal.Parse(doc.NFe.infNFe.det[contItens].prod.vDesc, CultureInfo.InvariantCulture) : 0.00M,
                    BasePis = pisAliq.VBc,
                    AliquotaPis = pisAliq.PPis,
                    ValorPis = pisAliq.VPis,
                    BaseCofins = cofinsAliq.VBc,
                    AliquotaCofins = cofinsAliq.PCofins,
                    ValorCofins = cofinsAliq.VCofins,
                };

                if (tagsEL.GravarLogBelrorix.Equals("S"))
                    moduloLog.SetRegistroDeErroDeImportacaoDoXML(empresa, revenda, 0, null, null, "", $"Código tributação: {itemNota.CodigoTributacao}, Tipo Transação: {itemNota.TipoTransacao}, Tipo Item: {itemNota.TipoItem}", doc);

                // totalBase accumulates the PIS base and totalBaseSt the COFINS base. With PIS
                // bases 100 and 50, the first insert receives 100 and the second 150.
                totalBase = totalBase + (itemNota.BasePis ?? 0.00M);
                totalBaseSt = totalBaseSt + (itemNota.BaseCofins ?? 0.00M);

                totQuantidade += itemNota.Quantidade;

                // A new importer is built for each item with the header's user;
                // ValidarSeCstEhDiferido relies on this latest instance.
                moduloImporta = new MelveLin.Faturamento.Modulo.FatBelrorixImportaNotaFiscalModulo(empresa, revenda, capa.Usuario.Value, DbContext);

                // The UF passed with each item is the issuer's for "A" files and the recipient's
                // for "P" files.
                string UfservicoBelrorix = (doc.NFe.infNFe.emit.enderEmit.UF.ToString());
                if (tipoXML.Equals("P"))
                    UfservicoBelrorix = (doc.NFe.infNFe.dest.enderDest.UF.ToString());

                if (tagsEL.GravarLogBelrorix.Equals("S"))
                    moduloLog.SetRegistroDeErroDeImportacaoDoXML(empresa, revenda, 0, null, null, "", $"Ira entrar em GravaNFDescLivre", doc);

                // The fiscal operation for the tax code is fetched here only for the trace log.
                var operacaoFiscal = moduloImporta.ObterOperacaoFiscal(itemNota.CodigoTributacao, Transaction);

                if (tagsEL.GravarLogBelrorix.Equals("S"))
                    moduloLog.SetRegistroDeErroDeImportacaoDoXML(empresa, revenda, 0, null, null, "", $"Operação fiscal: {operacaoFiscal}", doc);

                var resultadoImporta = moduloImporta.GravaNFDescLivre(itemNota, totalBase, totalBaseSt, totQuantidade, UfservicoBelrorix, capa.CodModeloNfUsofiscal, Transaction);
                // The deferred-ICMS update runs before the insert result is checked, so a CST 51
                // line updates the header even when its insert is then rejected.
                ValidarSeCstEhDiferido(ref itemNota, icms, empresa, revenda, capa.Contador);

                if (resultadoImporta.Item1 == null)
                    throw new BeltaroException("Não foi possível gravar o registro na FAT_MOVIMENTO_DESC_LIVRE");

                resultado.Add(resultadoImporta.Item1);
            }
            return resultado;
        }
        /// <summary>
        /// Como algumas informações do Diferdido completa requer uma conversão implicita da ALIQUOTA REDUZIDA
        /// A classe FatMovimentoDescLivreModel não serâ utilizada aqui mais adiante, como as outras classes de FatIcmsDifModel ,FatIcmsModel
        /// e FatImpostoModel na mesma circunstancia, foi incluso a chamada da rotina de atualização na sequencia dos métodos executados
        /// no método GravarItensNF inclusive foi adiciondo os parametros extras, "necessários que originam de lá".
        /// </summary>
        /// <param name="itemNota">FatBelrorixNotaFiscalDescLivreRequest</param>
        /// <param name="icms">FatIcmsModel</param>
        private void ValidarSeCstEhDiferido(ref FatBelrorixNotaFiscalDescLivreRequest itemNota, FatIcmsModel icms, int empresa, int revenda, int contador)
        {
            // Only CST 51 items need the deferred-ICMS update; every other code returns without
            // touching the database.
            if (itemNota.CodigoTributacao != 51)
                return;

            // Uses the moduloImporta field, so it must run after GravarItensNF has assigned the
            // importer for the current item.
            this.moduloImporta.AtualizaCapaNota(empresa, revenda, itemNota.NumeroNotaFiscal, itemNota.SerieNotaFiscal, itemNota.TipoTransacao, contador, itemNota.Ordem, icms.VIcmsDif, icms.VBC, Transaction);
        }

        /// <summary>
        /// Maps the three denial statuses 301, 302 and 303 to 'D'; every other protocol status maps
        /// to 'A'.
        /// </summary>
        private static char GetSituacaoNFe(TNfeProc doc)
        {
            return (doc.protNFe.infProt.cStat == "301" || doc.protNFe.infProt.cStat == "302" || doc.protNFe.infProt.cStat == "303") ? 'D' : 'A';
        }

        /// <summary>
        /// Moves a file into diretorioBackup under the same name. A missing target folder throws
        /// [Erro 2813], and an existing file with that name is deleted first so the move does not
        /// collide.
        /// </summary>
        public void MoverArquivo(string arquivo, string diretorioBackup)
        {
            if (!Directory.Exists(diretorioBackup))
                throw new BeltaroException(String.Format("[Erro 2813] Diretório [{0}] não existe ou sem permissão de leitura / escrita.", diretorioBackup));

            var nome_Arquivo = Path.GetFileName(arquivo);
            var novoEnderecoArquivo = Path.Combine(diretorioBackup, nome_Arquivo);
            // The move runs only when DeletarArquivo confirms no file remains at the target path.
            if (DeletarArquivo(novoEnderecoArquivo))
                File.Move(arquivo, novoEnderecoArquivo);
        }

        /// <summary>
        /// Deletes the file if present and returns true when the path is free afterwards, including
        /// when nothing was there; I/O errors are wrapped in BeltaroException.
        /// </summary>
        public static bool DeletarArquivo(string arquivo)
        {
            try
            {
                if (File.Exists(arquivo))
                    File.Delete(arquivo);

                return !File.Exists(arquivo);
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao deletar arquivo [" + arquivo + "].\n " + e.Message);
            }
        }

        /// <summary>
        /// Collects the xCampo/xTexto pairs of infAdic/obsCont into one tag model. A note without
        /// obsCont is refused because the import parameters travel only in these tags.
        /// </summary>
        private FatTagsComplementaresELModel ObterTagsComplementaresEL(TNfeProc doc, string arquivo)
        {
            if (doc.NFe.infNFe.infAdic.obsCont == null)
                throw new BeltaroException("Confira a formatação das TAGS obsCont " + arquivo);

            FatTagsComplementaresELModel parametros = new FatTagsComplementaresELModel();
            // Pairs are applied in document order, so a repeated field name overwrites the earlier
            // value.
            for (int a = 0; a < doc.NFe.infNFe.infAdic.obsCont.Length; a++)
                ValidarTagsComplementares(doc.NFe.infNFe.infAdic.obsCont[a].xCampo, doc.NFe.infNFe.infAdic.obsCont[a].xTexto, ref parametros);

            return parametros;
        }
        /// <summary>
        /// Field names outside this list are ignored. Integer codes become -1 when unparseable,
        /// while decimal fields throw on bad text.
        /// </summary>
        private void ValidarTagsComplementares(string campo, string texto, ref FatTagsComplementaresELModel parametros)
        {
            switch (campo)
            {
                // -1 marks an unparseable user or code, which ValidarParametros then rejects
                // through the lookup that follows.
                case "USUARIO":
                    parametros.Usuario = (long.TryParse(texto, out long usuario) ? usuario : -1);
                    break;
                case "TIPO_TRANSACAO":
                    parametros.TipoTransacao = texto;
                    break;
                case "CONDICAO_PAGAMENTO":
                    parametros.CondicaoPagamento = (int.TryParse(texto, out int CondicaoPagamento) ? CondicaoPagamento : -1);
                    break;
                // Decimals use the invariant culture, so "12.5" is accepted, and a comma-separated
                // value throws FormatException, aborting the import.
                case "VALOR_CUSTO_MEDIO":
                    parametros.ValorCustoMedio = Convert.ToDecimal(texto, CultureInfo.InvariantCulture);
                    break;
                case "ESTOQUE_ATUAL":
                    parametros.EstoqueAtual = Convert.ToDecimal(texto, CultureInfo.InvariantCulture);
                    break;
                case "CUSTO_ESTOQUE_ATUAL":
                    parametros.CustoEstoqueAtual = Convert.ToDecimal(texto, CultureInfo.InvariantCulture);
                    break; 
                case "INSS_BASE":
                    parametros.InssBase = Convert.ToDecimal(texto, CultureInfo.InvariantCulture);
                    break;
                case "INSS_ALIQUOTA":
                    parametros.InssAliq = Convert.ToDecimal(texto, CultureInfo.InvariantCulture);
                    break;
                case "INSS_VALOR":
                    parametros.InssValor = Convert.ToDecimal(texto, CultureInfo.InvariantCulture);
                    break;
                case "RAT_BASE":
                    parametros.RatBase = Convert.ToDecimal(texto, CultureInfo.InvariantCulture);
                    break;
                case "RAT_ALIQUOTA":
                    parametros.RatAliq = Convert.ToDecimal(texto, CultureInfo.InvariantCulture);
                    break;
                case "RAT_VALOR":
                    parametros.RatValor = Convert.ToDecimal(texto, CultureInfo.InvariantCulture);
                    break;
                case "SENAR_BASE":
                    parametros.SenarBase = Convert.ToDecimal(texto, CultureInfo.InvariantCulture);
                    break;
                case "SENAR_ALIQUOTA":
                    parametros.SenarAliq = Convert.ToDecimal(texto, CultureInfo.InvariantCulture);
                    break;
                case "SENAR_VALOR":
                    parametros.SenarValor = Convert.ToDecimal(texto, CultureInfo.InvariantCulture);
                    break;
                case "DEPARTAMENTO":
                    parametros.Departamento = texto.ToInt();
                    break;
                case "ORIGEM_PAGAMENTO":
                    parametros.OrigemPagamento = texto.ToInt();
                    break;
                // The note date is validated as soon as the tag is read, so a bad date stops tag
                // parsing immediately.
                case "DATA_HORA_NOTA":
                    parametros.DataHoraNota = ObterDataTagComplementar(texto);
                    break;
                case "ATUALIZAR_NOTA":
                    parametros.AtualizarNota = texto;
                    break;
                case "BANCO":
                    parametros.Banco = (int.TryParse(texto, out int banco) ? banco : -1);
                    break;
                case "MARCA":
                    parametros.Marca = texto;
                    break;
                case "GRUPO":
                    parametros.Grupo = (int.TryParse(texto, out int grupo) ? grupo : -1);
                    break;
                case "CATEGORIA":
                    parametros.Categoria = (int.TryParse(texto, out int categoria) ? categoria : -1);
                    break;
                case "GRUPO_DESCONTO":
                    parametros.GrupoDesconto = texto;
                    break;
                // Presence of the tag is enough to switch on trace logging; its text is not read.
                case "GRAVAR_LOG_BELRORIX":
                    parametros.GravarLogBelrorix = "S";
                    break;
            }
        }
        /// <summary>
        /// Validates DATA_HORA_NOTA text in the SEFAZ pattern with a UTC offset and refuses blank,
        /// malformed or future values before converting it.
        /// </summary>
        public DateTime ObterDataTagComplementar(string dataComplementar)
        {
            if (String.IsNullOrWhiteSpace(dataComplementar))
                throw new BeltaroException("TAG Complementar DATA_HORA_NOTA inconsistente ou sem conteúdo");

            if (!dataComplementar.ValidarDataPadraoSefaz())
                throw new BeltaroException("TAG Complementar DataHoraNota [" + dataComplementar + "] está fora do formato UTC (AAAA-MM-DDThh:mm:ssTZD, onde TZD = +hh:mm ou -hh:mm)");

            DateTime agora = DateTime.Now;

            var dataProvedor = new CultureInfo("pt-BR");

            // TryParseExact leaves DateTime's default on failure, whose year is 1, which the next
            // check uses as the failure signal.
            DateTime.TryParseExact(dataComplementar, "yyyy-MM-ddTHH:mm:sszzz", dataProvedor, DateTimeStyles.AssumeLocal, out DateTime dataHora);
            if (dataHora.Year == 1)
                throw new BeltaroException("TAG Complementar DATA_HORA_NOTA com valor inválido " + dataComplementar + " ou fora do padrão SEFAZ [AAAA-MM-DDThh:mm:ssTZD, onde TZD = +hh:mm ou -hh:mm]");

            // A value later than the current local time is rejected.
            if (agora.ComparaDatasDatime(dataHora) == -1)
                throw new BeltaroException($"TAG Complementar DATA_HORA_NOTA possui uma data hora maior que a data hora atual [Data Atual:{agora} - DataHoraNota:{ dataHora.Date }]");

            // The returned value comes from the ToDateTime extension applied to the original text,
            // not from dataHora.
            return (dataComplementar.ToDateTime());
        }

        /// <summary>
        /// Checks every obsCont parameter against its table in a fixed order and throws on the
        /// first inconsistency; it returns true only when all pass.
        /// </summary>
        public bool ValidarParametros(FatTagsComplementaresELModel tagsEL, int empresa, int revenda)
        {
            if (ValidaCondicaoPagamento(empresa, tagsEL.CondicaoPagamento, Transaction) <= 0)
                throw new BeltaroException("TAG Complementar CONDICAO PAGAMENTO inconsistente");

            if (String.IsNullOrWhiteSpace(ValidaTipoTransacao(tagsEL.TipoTransacao, Transaction)))
                throw new BeltaroException("TAG Complementar TIPO TRANSACAO inconsistente");

            // The USUARIO tag is looked up through ObterUsuarioPeloCPF, and a negative result
            // means it is unknown.
            var usuarioCod = moduloUsuario.ObterUsuarioPeloCPF(tagsEL.Usuario);
            if (usuarioCod < 0)
                throw new BeltaroException("TAG Complementar USUARIO inconsistente");

            if (String.IsNullOrWhiteSpace(ValidaGrupoDesconto(empresa, tagsEL.GrupoDesconto, Transaction)))
                throw new BeltaroException("TAG Complementar GRUPO DESCONTO inconsistente");

            if (String.IsNullOrWhiteSpace(ValidaMarca(tagsEL.Marca, Transaction)))
                throw new BeltaroException("TAG Complementar MARCA inconsistente");

            if (ValidaCategoria(empresa, tagsEL.Categoria, Transaction) <= 0)
                throw new BeltaroException("TAG Complementar CATEGORIA inconsistente");

            if (ValidaGrupo(empresa, tagsEL.Grupo, tagsEL.Marca, Transaction) <= 0)
                throw new BeltaroException("TAG Complementar GRUPO x MARCA inconsistente");

            if (ValidaBanco(empresa, revenda, tagsEL.Banco, Transaction) <= 0)
                throw new BeltaroException("TAG Complementar BANCO inconsistente");

            // RetornarDepartamento reads departamento.Value, so a note without a DEPARTAMENTO tag
            // fails here with InvalidOperationException rather than BeltaroException.
            if (RetornarDepartamento(empresa, revenda, tagsEL.Departamento) <= 0)
                throw new BeltaroException("TAG Complementar DEPARTAMENTO inconsistente");

            return true;
        }

        /// <summary>
        /// Deserializes a file into exactly one slot chosen by its type: NFE, DEN and IMP into slot
        /// 1, INUT into slot 2, CAN as a raw XmlDocument into slot 3, SPED into slot 4, IMP-CAN
        /// into slot 5 and CTE into slot 6. Any other type returns all six slots null.
        /// </summary>
        public static Tuple<TNfeProc, TProcInutNFe, XmlDocument, InfSped, infNFe, cteProc> SerializarXML(string parametro, string xml)
        {
            try
            {
                Tuple<TNfeProc, TProcInutNFe, XmlDocument, InfSped, infNFe, cteProc> retorno;

                switch (parametro)
                {
                    case "NFE":
                    case "DEN":
                    case "IMP":
                        retorno = new Tuple<TNfeProc, TProcInutNFe, XmlDocument, InfSped, infNFe, cteProc>
                        (
                            SerializarDeserializarXml.SerializeProc<TNfeProc>(xml),
                            null,
                            null,
                            null,
                            null,
                            null
                        );
                        break;
                    case "CAN":
                        retorno = new Tuple<TNfeProc, TProcInutNFe, XmlDocument, InfSped, infNFe, cteProc>
                        (
                            null,
                            null,
                            SerializarDeserializarXml.ConverterXml(xml),
                            null,
                            null,
                            null
                        );
                        break;
                    case "INUT":
                        retorno = new Tuple<TNfeProc, TProcInutNFe, XmlDocument, InfSped, infNFe, cteProc>
                        (
                            null,
                            SerializarDeserializarXml.SerializeInut<TProcInutNFe>(xml),
                            null,
                            null,
                            null,
                            null
                        );
                        break;
                    case "SPED":
                        retorno = new Tuple<TNfeProc, TProcInutNFe, XmlDocument, InfSped, infNFe, cteProc>
                        (
                            null,
                            null,
                            null,
                            SerializarDeserializarXml.SerializeSped<InfSped>(xml),
                            null,
                            null
                        );
                        break;
                    case "IMP-CAN":
                        retorno = new Tuple<TNfeProc, TProcInutNFe, XmlDocument, InfSped, infNFe, cteProc>
                        (
                            null,
                            null,
                            null,
                            null,
                            SerializarDeserializarXml.SerializeCanTerceiro<infNFe>(xml),
                            null
                        );
                        break;
                    case "CTE":
                        retorno = new Tuple<TNfeProc, TProcInutNFe, XmlDocument, InfSped, infNFe, cteProc>
                        (
                            null,
                            null,
                            null,
                            null,
                            null,
                            SerializarDeserializarXml.SerializeCTe<cteProc>(xml)
                        );
                        break;
                    default:
                        retorno = new Tuple<TNfeProc, TProcInutNFe, XmlDocument, InfSped, infNFe, cteProc>
                        (
                            null,
                            null,
                            null,
                            null,
                            null,
                            null
                        );
                        break;
                }

                return retorno;
            }
            catch (Exception e)
            {
                // Wrapping keeps the inner message text, so a "(line, column)" pair in it is still
                // found by the caller's pattern.
                throw new BeltaroException(string.Format("Erro no método [{0}]. [{1}]", nameof(SerializarXML), e.Message));
            }
        }

        /// <summary>
        /// Types a file by a suffix contained in its path and returns an empty string when none
        /// matches.
        /// </summary>
        private static string VerificarTipoXML(string xml)
        {
            // "-imp-can.xml" is tested before "-can.xml" because a name ending in "-imp-can.xml"
            // also contains "-can.xml" and would otherwise be typed CAN.
            if (xml.Contains("-nfe.xml"))
                return "NFE";
            else if (xml.Contains("-inut.xml"))
                return "INUT";
            else if (xml.Contains("-imp-can.xml"))
                return "IMP-CAN";
            else if (xml.Contains("-can.xml"))
                return "CAN";
            else if (xml.Contains("-den.xml"))
                return "DEN";
            else if (xml.Contains("-imp.xml"))
                return "IMP";
            else if (xml.Contains("-sped.xml"))
                return "SPED";
            else if (xml.Contains("-cte.xml"))
                return "CTE";
            return string.Empty;
        }

        /// <summary>
        /// Wraps a bare NF-e file in an nfeProc root and rewrites it in place. A file that already
        /// contains nfeProc is left untouched, and any failure is reported as [Erro 2915].
        /// </summary>
        private static void AlterarEstruturaArquivo(string xml, string diretorio)
        {
            try
            {
                string nome_Arquivo = Path.GetFileName(xml);
                XmlDocument xmlNode = SerializarDeserializarXml.ConverterXml(xml);
                xmlNode.Load(xml);

                // Returns before writing, so a file that is already wrapped is never rewritten.
                if (xmlNode.OuterXml.Contains("<nfeProc"))
                    return;

                // Strips the original XML declaration text and places the content inside an
                // nfeProc element with the portal namespace and version 4.00, headed by a new
                // declaration.
                string xmlNfeProc = "<?xml version=\"1.0\" encoding=\"UTF-8\"?> <nfeProc xmlns=\"http://www.portalfiscal.inf.br/nfe\" versao=\"4.00\">" + xmlNode.OuterXml.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\"?>", "") + "</nfeProc>";

                if (Directory.Exists(diretorio))
                {
                    // Overwrites the file of the same name in the scanned folder, building the
                    // path with a backslash separator.
                    StreamWriter sw = File.CreateText(diretorio + "\\" + nome_Arquivo);
                    sw.WriteLine(xmlNfeProc);
                    sw.Close();
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException(String.Format("[Erro 2915] O arquivo [{0}] não está na estrutura correta do XSD da SEFAZ. Verificar com a BELRORIX, responsável pela geração deste arquivo. [{1}]", xml, e.Message));
            }
        }

        /// <summary>
        /// Lists the XML files of a configured folder; a blank path throws [Erro 2946] and listing
        /// errors are wrapped.
        /// </summary>
        private static string[] VerificarDiretorioOuArquivoSeExiste(string diretorio)
        {
            if (String.IsNullOrWhiteSpace(diretorio))
                throw new BeltaroException("[Erro 2946] Os diretórios não foram parametrizados em [Configuração -> Cadastros -> Empresas e Revendas -> NF-e -> Integração BELRORIX]");

            try
            {
                // Only the folder itself is searched; subfolders are not scanned.
                return Directory.GetFiles(diretorio, "*.xml");
            }
            catch (Exception e)
            {
                throw new BeltaroException(string.Format("Erro no método [{0}]. [{1}]", nameof(VerificarDiretorioOuArquivoSeExiste) + ".\n", e.Message));
            }
        }

        /// <summary>
        /// Loads the integration rows through the query below; any failure is wrapped with the
        /// query builder's name.
        /// </summary>
        public List<FatDiretorioELModel> RetornarListaDeEmpresasRevendasDiretorios()
        {
            try
            {
                string sql = RetornarSqlListaDeEmpresasRevendasDiretorios();
                return DbContext.ObterLista<FatDiretorioELModel>(sql);
            }
            catch (Exception e)
            {
                throw new BeltaroException(String.Format("Erro no método [{0}]. [{1}]", nameof(RetornarSqlListaDeEmpresasRevendasDiretorios), e.Message));
            }
        }

        /// <summary>
        /// Column aliases match FatDiretorioELModel properties, and only rows with INTEGRACAO_EL =
        /// 'S' take part in the import.
        /// </summary>
        private static string RetornarSqlListaDeEmpresasRevendasDiretorios()
        {
            return @"select gr.EMPRESA Empresa,
                            gr.REVENDA Revenda,
                            gr.CNPJ Cnpj,
                            gr.DIR_CONSUMO_XML_ALTERADO_EL Alterado,
                            gr.DIR_CONSUMO_XML_EL Proprio,
                            gr.DIR_BACKUP_XML_EL Guarda,
                            gr.DIRETORIO_SPED_EL Sped,
                            gr.DIRETORIO_ERRO_EL Erro,
                            gr.ATIVO_DOME Dome
                       from GER_REVENDA gr
                      where gr.INTEGRACAO_EL = 'S'";
        }

        /// <summary>
        /// The department module is created without a context here; the result must be positive for
        /// ValidarParametros to pass.
        /// </summary>
        private static int? RetornarDepartamento(int empresa, int revenda, int? departamento)
        {
            var moduloDepartamento = new MelveLin.Geral.Modulos.GerDepartamentoModulo();
            return moduloDepartamento.VerificarSeDepartamentoExiste(empresa, revenda, departamento.Value);
        }

        /// <summary>
        /// Returns the group only when it belongs to the given brand and company, so the GRUPO and
        /// MARCA tags are checked together.
        /// </summary>
        public int ValidaGrupo(int empresa, int? grupo, string marca, DbTransaction transaction = null)
        {
            string sql = @"SELECT PG.GRUPO 
                              FROM PEC_GRUPO PG 
				             WHERE PG.GRUPO   = :grupo 
				               AND PG.MARCA   = :marca
                               AND PG.EMPRESA = :empresa";

            return DbContext.ObterScalar<int>(sql, new { empresa, grupo, marca }, transaction);
        }

        /// <summary>
        /// Returns the discount group when it exists for the company; a blank result makes
        /// ValidarParametros refuse the tag.
        /// </summary>
        private string ValidaGrupoDesconto(int empresa, string grupoDesc, DbTransaction transaction = null)
        {
            string sql = @"SELECT PGD.GRUPO_DESCONTO
                             FROM PEC_GRUPO_DESCONTO PGD 
				            WHERE PGD.GRUPO_DESCONTO = :grupoDesc
				              AND PGD.EMPRESA = :empresa";

            return DbContext.ObterScalar<string>(sql, new { empresa, grupoDesc }, transaction);
        }

        /// <summary>
        /// Returns the transaction type code when it exists; a blank result means the tag is
        /// unknown.
        /// </summary>
        private string ValidaTipoTransacao(string tipotransacao, DbTransaction transaction = null)
        {
            string sql = @"SELECT FTT.TIPO_TRANSACAO
				        FROM FAT_TIPO_TRANSACAO FTT
				        WHERE FTT.TIPO_TRANSACAO = :tipotransacao";

            return DbContext.Obter<string>(sql, new { tipotransacao }, transaction);
        }

        /// <summary>
        /// Returns the brand when registered; brands are not scoped by company.
        /// </summary>
        private string ValidaMarca(string nomeMarca, DbTransaction transaction = null)
        {
            string sql = @"SELECT GM.MARCA
				        FROM GER_MARCA GM
				        WHERE GM.MARCA = :nomeMarca";

            return DbContext.Obter<string>(sql, new { nomeMarca }, transaction);
        }

        /// <summary>
        /// Returns the category when it exists for the company; ValidarParametros treats a
        /// non-positive result as missing.
        /// </summary>
        private int ValidaCategoria(int empresa, int? CategoriaPeca, DbTransaction transaction = null)
        {
            string sql = @"SELECT PC.CATEGORIA
				        FROM PEC_CATEGORIA PC
				        WHERE PC.CATEGORIA = :CategoriaPeca
                          AND PC.EMPRESA = :empresa";

            return DbContext.ObterScalar<int>(sql, new { empresa, CategoriaPeca }, transaction);
        }

        /// <summary>
        /// Returns the payment condition when it exists for the company; the CONDICAO_PAGAMENTO
        /// tag's -1 fallback matches no row.
        /// </summary>
        private int ValidaCondicaoPagamento(int empresa, int? CondicaoPag, DbTransaction transaction = null)
        {
            string sql = @"SELECT FTP.CONDICAO
				        FROM FAT_CONDICAO_PAGAMENTO FTP
				        WHERE FTP.CONDICAO = :CondicaoPag
                          AND FTP.EMPRESA = :empresa";

            return DbContext.ObterScalar<int>(sql, new { empresa, CondicaoPag }, transaction);
        }

        /// <summary>
        /// Returns the bank only when it exists for this exact company and dealer.
        /// </summary>
        private int ValidaBanco(int empresa, int revenda, int? codBanco, DbTransaction transaction = null)
        {
            string sql = @"SELECT FB.BANCO
				        FROM FIN_BANCO FB
				        WHERE FB.BANCO = :codBanco
                          AND FB.EMPRESA = :empresa
                          AND FB.REVENDA= :revenda";

            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, codBanco }, transaction);
        }

        /// <summary>
        /// Returns the financial origin when it exists for the company and dealer.
        /// </summary>
        private int ValidaOrigem(int empresa, int revenda, int? codOrigem, DbTransaction transaction = null)
        {
            string sql = @"SELECT FO.ORIGEM
				        FROM FIN_ORIGEM FO
				        WHERE FO.ORIGEM  = :codOrigem
                          AND FO.EMPRESA = :empresa
                          AND FO.REVENDA = :revenda";

            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, codOrigem }, transaction);
        }

        /// <summary>
        /// Returns the UTILIZA_DESPESAS setting of a transaction type rather than checking that the
        /// type exists.
        /// </summary>
        public string ValidaTipoModalidade(string tipotransacao, DbTransaction transaction = null)
        {
            string sql = @"SELECT FTT.UTILIZA_DESPESAS
				        FROM FAT_TIPO_TRANSACAO FTT
				        WHERE FTT.TIPO_TRANSACAO = :tipotransacao";

            return DbContext.Obter<string>(sql, new { tipotransacao }, transaction);
        }

        /// <summary>
        /// Reads the value stored for a named parameter in GER_PARAM_CORINGA.
        /// </summary>
        private string VerificaGravarLogBelrorix(string parametro, DbTransaction transaction = null)
        {
            string sql = @"select GPC.VALOR from 
                        GER_PARAM_CORINGA GPC
                        where GPC.PARAMETRO = :parametro";

            return DbContext.Obter<string>(sql, new { parametro }, transaction);
        }

        /// <summary>
        /// Runs the financial integration and then the accounting integration in a new transaction.
        /// It commits only when both report status 0; otherwise it rolls back, logs the failure and
        /// returns false instead of throwing.
        /// </summary>
        public bool GerarFinanceiroContabilizacao(ParametrosGerarFinanceiroContabilizacao param)
        {
            // Replaces the shared Transaction, which is why every writer commits its own work
            // before calling this method.
            Transaction = DbContext.BeginTrasaction();
            // Records which step failed: it stays "F" until the financial step succeeds and
            // becomes "C" before the accounting step. A good financial result followed by an
            // accounting error is logged with "C".
            string responseResult = "F";
            try
            {
                var responseFinanceiro = new FW_Namespace.ContabilidadeModulo().IntegraFinanceiro(param.Empresa, param.Revenda, param.FatOperacao, "S", param.TipoIntegracao, param.Usuario);
                if (responseFinanceiro == null || responseFinanceiro.status != 0)
                    throw new BeltaroException("Erro na Integracao Financeira");

                responseResult = "C";

                var responseContabilidade = new FW_Namespace.ContabilidadeModulo().IntegraContabilidade(param.Empresa, param.Revenda, param.Usuario, param.Operacao, param.TipoIntegracao,0, 0, false, false, false);
                if (responseContabilidade == null || responseContabilidade.status != 0)
                    throw new BeltaroException("Erro na Integracao Contabil");

                DbContext.CommitTransaction();
                return true;
            }
            catch (Exception e)
            {
                // The rollback covers both steps, and the log entry receives the step marker
                // together with the note's number, series, counter and transaction type.
                DbContext.RollbackTransaction();
                moduloLog.SetRegistroDeErroDeImportacaoDoXML(param.Empresa, param.Revenda, $"Erro Contabil/Financeiro: " + e.Message, param.NroNota,param.Serie, param.Contador, param.Transacao,param.CnpjCpf,responseResult, Transaction);

                return false;
            }
        }
        /// <summary>
        /// Método utilizado para verificar se o total do Isento e Outros da soma dos itens difere do total da capa
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="numeroNF"></param>
        /// <param name="serieNF"></param>
        /// <param name="tipoTransacao"></param>
        /// <param name="contador"></param>
        /// <returns>VAL_ISENTO ou VAL_OUTROS da Capa</returns>
        private FatBelrorixNotaFiscalModulo.TotalImpostos ConfereTotalIsentoOutros(int empresa, int revenda, int numeroNF, string serieNF, string tipoTransacao, int contador)
        {
            // Both sums are restricted to the lines of one header, identified by company, dealer,
            // number, series, transaction type and counter.
            string sql = @"select SUM(VAL_OUTROS) ValorOutros, SUM(VAL_ISENTO) ValorIsento
                           from FAT_MOVIMENTO_DESC_LIVRE
                           where EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND NUMERO_NOTA_FISCAL = :numeroNF
                           AND SERIE_NOTA_FISCAL = :serieNF
                           AND TIPO_TRANSACAO = :tipoTransacao
                           AND CONTADOR = :contador";

            return DbContext.Obter<FatBelrorixNotaFiscalModulo.TotalImpostos>(sql, new { empresa, revenda, numeroNF, serieNF, tipoTransacao, contador }, Transaction);
        }

        /// <summary>
        /// Writes the summed exempt value to the header matched by its six key columns and returns
        /// the affected row count, which GravarProc does not check.
        /// </summary>
        public int AtualizaValIsentoCapa(FatMovimentoCapaDadosModel capa, double? valIsento, DbTransaction transaction = null)
        {
            string sql = @"update FAT_MOVIMENTO_CAPA
                         set VAL_ISENTO = :valIsento
                       where EMPRESA = :Empresa
                         and REVENDA = :Revenda
                         and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                         and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                         and CONTADOR = :Contador
                         and TIPO_TRANSACAO = :TipoTransacao";

            return DbContext.Execute(sql, new { capa.Empresa, capa.Revenda, capa.NumeroNotaFiscal, capa.SerieNotaFiscal, capa.Contador, capa.TipoTransacao, valIsento }, transaction);
        }

        /// <summary>
        /// The summed other value is stored in the header column VAL_OUTROS_ICMS.
        /// </summary>
        public int AtualizaValOutrosCapa(FatMovimentoCapaDadosModel capa, double? valOutros, DbTransaction transaction = null)
        {
            string sql = @"update FAT_MOVIMENTO_CAPA
                         set VAL_OUTROS_ICMS = :valOutros
                       where EMPRESA = :Empresa
                         and REVENDA = :Revenda
                         and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                         and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                         and CONTADOR = :Contador
                         and TIPO_TRANSACAO = :TipoTransacao";
            return DbContext.Execute(sql, new { capa.Empresa, capa.Revenda, capa.NumeroNotaFiscal, capa.SerieNotaFiscal, capa.Contador, capa.TipoTransacao, valOutros }, transaction);
        }

        /// <summary>
        /// Sends an alert e-mail to the address configured for the dealer. When none is set it
        /// sends nothing, and it returns true in both cases.
        /// </summary>
        public bool EnviaEmailErroServicoBelrorix(string mensagem, int empresa, int revenda)
        {
            var servicos = new MelveLin.Geral.Modulos.GerRevendaModulo();
            string email = BuscaEmailServicoBelrorix(empresa, revenda);

            if (string.IsNullOrEmpty(email))
                return true;

            servicos.EnviaEmail(empresa, revenda, email, "MELVELIN: VERIFIQUE O SERVICO INTEGRACAOEL PARA IMPORTACAO DE NOTA", mensagem);

            return true;
        }

        /// <summary>
        /// Reads the alert address configured on the company's and dealer's GER_REVENDA row.
        /// </summary>
        private string BuscaEmailServicoBelrorix(int empresa, int revenda, DbTransaction transaction = null)
        {
            const string sql = @"SELECT EMAIL_SERVICO_BELRORIX 
                        FROM GER_REVENDA
                        WHERE EMPRESA = :empresa
                        AND REVENDA = :revenda";

            return DbContext.Obter<string>(sql, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Searches clients by passport number alone, across all companies.
        /// </summary>
        private int ObterClienteIdEstrangeiro(string passaporte, DbTransaction dbTransaction = null)
        {
            const string sql = @"select CLIENTE from FAT_CLIENTE where NRO_PASSAPORTE = :passaporte ";

            return DbContext.ExecuteScalar<int>(sql, new { passaporte }, dbTransaction);
        }
        /// <summary>
        /// Returns the affected row count; CadastrarCliente requires it to be positive.
        /// </summary>
        public int AtualizaClienteEstrangeiro(int cliente, string passaporte, string estrangeiro, DbTransaction transaction = null)
        {
            string sql = @" UPDATE FAT_CLIENTE 
                             SET NRO_PASSAPORTE = :passaporte
                               , CLIENTE_ESTRANGEIRO = :estrangeiro
                          WHERE CLIENTE = :cliente";
            return DbContext.Execute(sql, new { passaporte, estrangeiro, cliente }, transaction);
        }

        /// <summary>
        /// Returns "C" when a cancelled header with this access key exists, and an empty string
        /// otherwise, so callers can call Equals on the result without a null check.
        /// </summary>
        private string VerificaNotaCancelada(int empresa, int revenda, string chaveAcesso, DbTransaction transaction = null)
        {
            const string sql = @"SELECT STATUS 
                        FROM FAT_MOVIMENTO_CAPA 
                        WHERE EMPRESA = :empresa
                        AND REVENDA = :revenda
                        AND NFE_CHAVE_ACESSO = :chaveAcesso 
                        AND STATUS = 'C'";

            var resultadoSql = DbContext.Obter<string>(sql, new { empresa, revenda, chaveAcesso }, transaction);

            if (resultadoSql == null)
                return "";
            else
                return resultadoSql;
        }

        /// <summary>
        /// Receives the two SUM columns of ConfereTotalIsentoOutros; both stay null when the note
        /// has no item rows.
        /// </summary>
        private class TotalImpostos
        {
            public double? ValorOutros { get; }
            public double? ValorIsento { get; }
        }
    }
}
