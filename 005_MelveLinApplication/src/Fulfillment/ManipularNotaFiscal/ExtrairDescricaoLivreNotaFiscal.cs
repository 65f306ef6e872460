/*
 * Builds one free-description invoice line (FatMovimentoDescLivreModel) for a single item of an
 * NF-e. Key fields come from the invoice header given to the constructor, and product, ICMS, ISSQN
 * and destination-share values come from the typed TNfeProc model. Stock attributes come from the
 * catalog item, and PIS, COFINS and IPI are read again from the raw XML string. The same
 * zero-based item position indexes the det array and, plus one, is the nItem attribute searched in
 * the XML, so the typed model and the XML must describe the same note. An ISSQN group with a
 * non-blank service code makes the line a service line, and that choice switches most tax fields.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Faturamento.Models;
using MelveLin.Faturamento.Models.Belrorix.procNFe;
using MelveLin.Faturamento.Modulo.NFe;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace MelveLin.Application.Fulfillment.ManipularNotaFiscal
{
    /// <summary>
    /// Holds one invoice header, so one instance can build a line for each item position of that
    /// note through repeated calls.
    /// </summary>
    public class ExtrairDescricaoLivreNotaFiscal
    {
        /// <summary>
        /// Supplies Empresa, Revenda, TipoTransacao, number, series, Contador and Operacao for
        /// every line built; it is set only by the constructor.
        /// </summary>
        private FatMovimentoCapaDadosModel CapaNotaFiscal { get; set; }

        public ExtrairDescricaoLivreNotaFiscal(FatMovimentoCapaDadosModel capaNotaFiscal)
        {
            CapaNotaFiscal = capaNotaFiscal;
        }

        /// <summary>
        /// ordemProdutoNotaFiscal is a zero-based index into det, while the stored Ordem is
        /// one-based. Example: 0 reads det[0], looks up nItem 1 in the XML and stores Ordem 1. The
        /// XML lookup runs first, so a missing nItem throws InvalidOperationException before the
        /// typed model is read, and an index past the end of det throws afterwards.
        /// </summary>
        public FatMovimentoDescLivreModel ExtrairDescricaoLivreProdutoNotaFiscal(TNfeProc notaFiscal, PecItemEstoqueCompletoModel produtoCompleto, string xmlNotaFiscal, int ordemProdutoNotaFiscal = 1)
        {
            // Reads IPI, PIS and COFINS from the raw XML rather than the typed model; when a group
            // is absent its property comes back null and the PIS and COFINS lines below
            // take its values as zero.
            OutrosImpostosNfeModel impostos = ExtrairImpostosIpiPisCofins(xmlNotaFiscal, ordemProdutoNotaFiscal);
            FatMovimentoDescLivreModel descricaoLivreNotaFiscal = new FatMovimentoDescLivreModel
            {
                Empresa = CapaNotaFiscal.Empresa,
                Revenda = CapaNotaFiscal.Revenda,
                TipoTransacao = CapaNotaFiscal.TipoTransacao,
                NumeroNotaFiscal = CapaNotaFiscal.NumeroNotaFiscal,
                SerieNotaFiscal = CapaNotaFiscal.SerieNotaFiscal,
                Contador = CapaNotaFiscal.Contador,
                Ordem = ordemProdutoNotaFiscal + 1,
                CodigoItem = ParseString(notaFiscal.NFe.infNFe.det[ordemProdutoNotaFiscal].prod.cProd),
                Descricao = ParseString(notaFiscal.NFe.infNFe.det[ordemProdutoNotaFiscal].prod.xProd),
                Quantidade = Convert.ToDouble(notaFiscal.NFe.infNFe.det[ordemProdutoNotaFiscal].prod.qCom, CultureInfo.InvariantCulture),
                ValTotalNotaItem = ParseDecimal(notaFiscal.NFe.infNFe.det[ordemProdutoNotaFiscal].prod.vProd),
            };

            // ISSQN is taken from the whole note rather than from the item at this position. A
            // non-null group with a non-blank cServico selects the service branch of each
            // conditional assignment below.
            TNFeInfNFeDetImpostoISSQN issqn = FatFuncoesXmlNotaFiscalUtils.RetornarISSQN(notaFiscal);
            var icms = FatFuncoesXmlNotaFiscalUtils.ObtemICMSNF(notaFiscal.NFe.infNFe.det[ordemProdutoNotaFiscal]);

            // The destination-state ICMS group is optional; the null-conditional chain hands null
            // to ParseDecimal, which turns it into 0.
            decimal ValBCICMSUFDest = ParseDecimal(notaFiscal.NFe.infNFe.det[ordemProdutoNotaFiscal].imposto?.ICMSUFDest?.vBCUFDest);
            decimal ValICMSPartilhaUFDest = ParseDecimal(notaFiscal.NFe.infNFe.det[ordemProdutoNotaFiscal].imposto?.ICMSUFDest?.vICMSUFDest);

            // The cast expects the header's Operacao to be set.
            descricaoLivreNotaFiscal.CodfiscalOperacao = (int)CapaNotaFiscal.Operacao!;
            // Service lines get tax code 90. Other lines join the ICMS origin with the CST
            // formatted to at least two digits and parse the text, e.g. Orig 0 and Cst 60 give
            // "060", stored as 60, and Orig 2 and Cst 0 give "200".
            descricaoLivreNotaFiscal.CodigoTributacao = issqn != null && !string.IsNullOrWhiteSpace(issqn.cServico) ? 90 : ($"{icms.Orig}{icms.Cst:D2}").ToInt();
            descricaoLivreNotaFiscal.ValFrete = ParseDecimal(notaFiscal.NFe.infNFe.det[ordemProdutoNotaFiscal].prod.vFrete);
            descricaoLivreNotaFiscal.ValSeguro = ParseDecimal(notaFiscal.NFe.infNFe.det[ordemProdutoNotaFiscal].prod.vSeg);
            descricaoLivreNotaFiscal.ValEncargosFinanceiros = 0.00m;
            descricaoLivreNotaFiscal.ValDesconto = ParseDecimal(notaFiscal.NFe.infNFe.det[ordemProdutoNotaFiscal].prod.vDesc);
            descricaoLivreNotaFiscal.PerDesconto = 0;
            descricaoLivreNotaFiscal.Tipo = issqn != null && !string.IsNullOrWhiteSpace(issqn.cServico) ? 'S' : 'I';
            descricaoLivreNotaFiscal.Categoria = produtoCompleto.Categoria;
            descricaoLivreNotaFiscal.TipoItem = issqn != null && !string.IsNullOrWhiteSpace(issqn.cServico) ? 'S' : 'L';
            descricaoLivreNotaFiscal.IncideIrrf = 'N';
            descricaoLivreNotaFiscal.ValIpi = 0.00m;
            // long.Parse runs only for goods lines, so a missing or non-numeric NCM throws there;
            // service lines store no fiscal position.
            descricaoLivreNotaFiscal.PosicaoFiscal = issqn != null && !string.IsNullOrWhiteSpace(issqn.cServico) ? null : long.Parse(notaFiscal.NFe.infNFe.det[ordemProdutoNotaFiscal].prod.NCM);
            // The ICMS base is copied for both kinds of line; only the rate and value are forced
            // to zero for services.
            descricaoLivreNotaFiscal.BaseIcms = icms.VBC;
            descricaoLivreNotaFiscal.AliquotaIcms = issqn != null && !string.IsNullOrWhiteSpace(issqn.cServico) ? 0 : icms.PIcms;
            descricaoLivreNotaFiscal.ValIcms = issqn != null && !string.IsNullOrWhiteSpace(issqn.cServico) ? 0.00m : icms.VIcms;
            descricaoLivreNotaFiscal.CodMunDest = notaFiscal.NFe.infNFe.dest.enderDest.cMun.ToInt();
            descricaoLivreNotaFiscal.CodMunOrig = notaFiscal.NFe.infNFe.emit.enderEmit.cMun.ToInt();
            descricaoLivreNotaFiscal.PrefCodMunicipal = issqn != null && !string.IsNullOrWhiteSpace(issqn.cServico) ? issqn.cServico : null;
            // ISSQN base, rate and value are filled only for service lines and are 0 otherwise.
            // The rate, like the quantity, throws on a non-numeric vAliq.
            descricaoLivreNotaFiscal.BaseIssqn = issqn != null && !string.IsNullOrWhiteSpace(issqn.cServico) ? ParseDecimal(issqn.vBC) : 0.00m;
            descricaoLivreNotaFiscal.AliquotaIssqn = issqn != null && !string.IsNullOrWhiteSpace(issqn.cServico) ? Convert.ToDouble(issqn.vAliq, CultureInfo.InvariantCulture) : 0;
            descricaoLivreNotaFiscal.ValIssqn = issqn != null && !string.IsNullOrWhiteSpace(issqn.cServico) ? ParseDecimal(issqn.vISSQN) : 0;
            descricaoLivreNotaFiscal.BasePis = impostos.Pis?.vBC ?? 0;
            descricaoLivreNotaFiscal.PctPis = impostos.Pis?.pPIS ?? 0;
            descricaoLivreNotaFiscal.ValPis = impostos.Pis?.vPIS ?? 0;
            descricaoLivreNotaFiscal.BaseCofins = impostos.Cofins?.vBC ?? 0;
            descricaoLivreNotaFiscal.PctCofins = impostos.Cofins?.pCOFINS ?? 0;
            descricaoLivreNotaFiscal.ValCofins = impostos.Cofins?.vCOFINS ?? 0;
            descricaoLivreNotaFiscal.ValBcicmsUfDest = ValBCICMSUFDest;
            descricaoLivreNotaFiscal.ValIcmsPartilUfDest = ValICMSPartilhaUFDest;
            descricaoLivreNotaFiscal.OrigemItem = produtoCompleto.OrigemPeca;
            descricaoLivreNotaFiscal.UnidadeMedida = produtoCompleto.UnidadeMedida;
            descricaoLivreNotaFiscal.ValIcmsRetido = icms.VIcmsST;
            descricaoLivreNotaFiscal.ValBaseIcmRetido = System.Convert.ToDecimal(icms.VBCST);

            return descricaoLivreNotaFiscal;
        }

        /// <summary>
        /// Returns 0 for null, empty or unparseable text, so absent optional tags never throw.
        /// Parsing uses the invariant culture with NumberStyles.Any, so "1234.56" reads as 1234.56
        /// whatever the server locale.
        /// </summary>
        private decimal ParseDecimal(string input)
        {
            if (decimal.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal result))
            {
                return result;
            }
            return 0;
        }

        /// <summary>
        /// Turns null into an empty string so the stored code and description are never null.
        /// </summary>
        private string ParseString(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            return input;
        }

        /// <summary>
        /// Same zero fallback and culture rules as ParseDecimal, used for the PIS and COFINS
        /// percentages.
        /// </summary>
        private double ParseDouble(string input)
        {
            if (double.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out double result))
            {
                return result;
            }
            return 0;
        }

        /// <summary>
        /// Receives the same zero-based position as the caller and matches det elements on their
        /// one-based nItem attribute. The whole XML is parsed again on every call. Each tax group
        /// and its CST and values are taken as the first element of that name anywhere beneath it,
        /// so they are found whichever subgroup wraps them.
        /// </summary>
        public OutrosImpostosNfeModel ExtrairImpostosIpiPisCofins(string xmlContent, int itemNumber)
        {
            itemNumber = itemNumber + 1;
            // Every NF-e element lives in this default namespace; names queried without it would
            // match nothing.
            XNamespace ns = "http://www.portalfiscal.inf.br/nfe";

            XDocument doc = XDocument.Parse(xmlContent);

            // The (int) conversion throws if a det element has no nItem attribute.
            XElement det = doc.Descendants(ns + "det")
                              .FirstOrDefault(d => (int)d.Attribute("nItem") == itemNumber);

            if (det == null)
                throw new InvalidOperationException($"Item with nItem={itemNumber} not found.");

            XElement ipi = det.Descendants(ns + "IPI").FirstOrDefault();
            XElement pis = det.Descendants(ns + "PIS").FirstOrDefault();
            XElement cofins = det.Descendants(ns + "COFINS").FirstOrDefault();

            string ipiCst = ipi?.Descendants(ns + "CST").FirstOrDefault()?.Value;
            decimal ipiVal = ParseDecimal(ipi?.Descendants(ns + "vIPI").FirstOrDefault()?.Value);

            string pisCst = pis?.Descendants(ns + "CST").FirstOrDefault()?.Value;
            decimal pisVbc = ParseDecimal(pis?.Descendants(ns + "vBC").FirstOrDefault()?.Value);
            double pisPct = ParseDouble(pis?.Descendants(ns + "pPIS").FirstOrDefault()?.Value);
            decimal pisVal = ParseDecimal(pis?.Descendants(ns + "vPIS").FirstOrDefault()?.Value);

            string cofinsCst = cofins?.Descendants(ns + "CST").FirstOrDefault()?.Value;
            decimal cofinsVbc = ParseDecimal(cofins?.Descendants(ns + "vBC").FirstOrDefault()?.Value);
            double cofinsPct = ParseDouble(cofins?.Descendants(ns + "pCOFINS").FirstOrDefault()?.Value);
            decimal cofinsVal = ParseDecimal(cofins?.Descendants(ns + "vCOFINS").FirstOrDefault()?.Value);

            // A group missing from the item yields a null property rather than zeroed values, so
            // callers can tell an absent tax from a zero one.
            return new OutrosImpostosNfeModel
            {
                Ipi = ipi != null ? new Ipi
                {
                    CST = ipiCst,
                    Value = ipiVal
                } : null,

                Pis = pis != null ? new Pis
                {
                    CST = pisCst,
                    vBC = pisVbc,
                    pPIS = pisPct,
                    vPIS = pisVal
                } : null,

                Cofins = cofins != null ? new Cofins
                {
                    CST = cofinsCst,
                    vBC = cofinsVbc,
                    pCOFINS = cofinsPct,
                    vCOFINS = cofinsVal
                } : null,
            };
        }
    }
}
