/*
 * Reads an uploaded procNFe XML file, which holds an NFe together with its protNFe authorization
 * protocol, and builds a RequestNFEntradaImportar that also carries the caller's Empresa, Revenda
 * and Usuario. ObterNFeCGI deserializes the file and then calls a fixed series of static setters.
 * Each setter copies one group of XML elements into nf.NotaFiscalEletronica. A final loop maps
 * every det item to a Produto and fills its taxes through SetImposto. SetNotaFiscalEletronica has
 * to run first, because it creates the NotaFiscalEletronica object that every later setter and the
 * product list write into. Several optional groups are copied only when present in the file, and
 * many missing values fall back to 0 or an empty string.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace MelveLin.Application.Faturamento.Modulo
{
    public partial class FatApplicationMovimentoCapaModulo : BaseModulo
    {
        /// <summary>
        /// Builds the import request from request.ArquivoXML. The result keeps the caller's
        /// identity fields and gets its whole invoice body from the XML. Any deserialization or
        /// conversion exception is not caught here, so it propagates to the caller.
        /// </summary>
        private RequestNFEntradaImportar ObterNFeCGI(LerXmlModel request)
        {
            // The serializer targets the procNFe root type. A file whose root element does not
            // match that type makes Deserialize throw an InvalidOperationException instead of
            // returning a partial object.
            XmlSerializer serializer = new XmlSerializer(typeof(MelveLin.Faturamento.Models.Belrorix.procNFe.TNfeProc));
            // Deserializes straight from the uploaded file's read stream. The whole XML tree is in
            // memory from here on, and every setter below reads from this single object.
            MelveLin.Faturamento.Models.Belrorix.procNFe.TNfeProc xml = (MelveLin.Faturamento.Models.Belrorix.procNFe.TNfeProc)serializer.Deserialize(request.ArquivoXML.OpenReadStream());
            // Only the caller's Empresa, Revenda and Usuario come from the request. Everything
            // else comes from the parsed XML.
            RequestNFEntradaImportar nf = new RequestNFEntradaImportar
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario
            };

            // Must stay first. It assigns nf.NotaFiscalEletronica, and every later setter and the
            // Produtos assignment dereference that object. Moving any of them above this call
            // would throw a NullReferenceException.
            SetNotaFiscalEletronica(xml, nf);
            // The calls from here to SetInfNfeCobr each touch separate properties of
            // NotaFiscalEletronica, so their order among themselves does not change the result.
            SetInfNfeCRIX(xml, nf);
            SetPag(xml, nf);
            SetInfNfeEntRet(xml, nf);
            SetInfNfeObsCFIssqnTot(xml, nf);
            SetInfNfeRetTrib(xml, nf);
            SetInfNfeExpTranspNewMethod3(xml, nf);
            SetInfNfeCobr(xml, nf);
            // Products are collected in a local list. The list is attached to the invoice only
            // after every item has converted, so a failing item leaves no partial list on nf.
            List<Produto> produtos = new List<Produto>();

            // One Produto per det element, in document order. The item order in the XML is kept in
            // the resulting list.
            foreach (MelveLin.Faturamento.Models.Belrorix.procNFe.TNFeInfNFeDet det in xml.NFe.infNFe.det)
            {
                Produto produto = new Produto();
                produto.vUnCom = Convert.ToDouble(det.prod.vUnCom);
                // vSeg, vFrete and vOutro are optional per item and become 0 when absent. vDesc
                // and the other values here are converted without a null check.
                produto.vSeg = det.prod.vSeg != null ? Convert.ToDouble(det.prod.vSeg) : 0;
                produto.qTrib = Convert.ToDouble(det.prod.qTrib);
                produto.vDesc = Convert.ToDouble(det.prod.vDesc);
                produto.vFrete = det.prod.vFrete != null ? Convert.ToDouble(det.prod.vFrete) : 0;
                produto.vProd = Convert.ToDouble(det.prod.vProd);
                produto.vUnTrib = Convert.ToDouble(det.prod.vUnTrib);
                produto.qCom = Convert.ToDouble(det.prod.qCom);
                produto.uTrib = det.prod.uTrib;
                produto.EXTIPI = det.prod.EXTIPI;
                produto.xProd = det.prod.xProd;
                produto.cEAN = det.prod.cEAN;
                produto.cEANTrib = det.prod.cEANTrib;
                // Missing barcode fields become empty strings rather than null, for both the
                // commercial and the taxable unit.
                produto.cBarra = det.prod.cBarra != null ? det.prod.cBarra : string.Empty;
                produto.cBarraTrib = det.prod.cBarraTrib != null ? det.prod.cBarraTrib : string.Empty;
                produto.cProd = det.prod.cProd;
                produto.NCM = det.prod.NCM;
                produto.CFOP = det.prod.CFOP;
                produto.uCom = det.prod.uCom;
                // Fills produto.Imposto from the item's imposto group. It is called mid-way only
                // because it is independent of the surrounding fields.
                SetImposto(det, produto);
                produto.infAdProd = det.infAdProd;
                produto.nFCI = det.prod.nFCI;
                // indTot is an enum in the XML model. The cast stores its underlying integer
                // value, so a member with underlying value 1 is stored as 1.
                produto.indTot = (int)det.prod.indTot;
                produto.vOutro = det.prod.vOutro != null ? Convert.ToDouble(det.prod.vOutro) : 0;
                produto.xPed = det.prod.xPed;
                produto.nItemPed = det.prod.nItemPed;
                produto.CEST = det.prod.CEST;
                // IndicadorEscala is true only when indEscala equals the S member. Any other
                // value, including the enum's default when the element is absent, gives false.
                produto.IndicadorEscala = det.prod.indEscala == MelveLin.Faturamento.Models.Belrorix.procNFe.TNFeInfNFeDetProdIndEscala.S ? true : false;
                produto.CNPJFab = det.prod.CNPJFab;
                produto.ImpostoDevolvido = new ImpostoDevolvido
                {
                    vIPIDevol = det.impostoDevol != null ? Convert.ToDouble(det.impostoDevol.IPI?.vIPIDevol) : 0,
                    pDevol = det.impostoDevol != null ? Convert.ToDouble(det.impostoDevol.pDevol) : 0
                };
                produtos.Add(produto);
            }

            // Replaces whatever Produtos held with the full list. An XML with no det items would
            // leave this as an empty list.
            nf.NotaFiscalEletronica.Produtos = produtos;

            return nf;
        }

        /// <summary>
        /// Purchase (Compra), technical contact (RespTec), intermediary (InfIntermed) and the
        /// people allowed to download the XML (autXML), each set only when present in the file.
        /// </summary>
        private static void SetInfNfeCRIX(MelveLin.Faturamento.Models.Belrorix.procNFe.TNfeProc xml, RequestNFEntradaImportar nf)
        {
            // Cached once, because all four optional groups below hang off infNFe.
            var infNFe = xml.NFe.infNFe;

            // Each group is assigned only when the element exists. When it is absent, the matching
            // property keeps whatever SetNotaFiscalEletronica's initializer left there.
            if (infNFe.compra != null)
            {
                nf.NotaFiscalEletronica.Compra = new Compra
                {
                    xNEmp = infNFe.compra.xNEmp,
                    xPed = infNFe.compra.xPed,
                    xCont = infNFe.compra.xCont
                };
            }

            if (infNFe.infRespTec != null)
            {
                // The hash of the CSRT from the XML is stored in the property named CSRT.
                nf.NotaFiscalEletronica.RespTecnico = new RespTec
                {
                    CNPJ = infNFe.infRespTec.CNPJ,
                    XContato = infNFe.infRespTec.xContato,
                    Email = infNFe.infRespTec.email,
                    Fone = infNFe.infRespTec.fone,
                    IdCSRT = infNFe.infRespTec.idCSRT,
                    CSRT = infNFe.infRespTec.hashCSRT
                };
            }

            if (infNFe.infIntermed != null)
            {
                // The XML model exposes a single infIntermed, but the target property is a list.
                // The list is wrapped with exactly one element.
                nf.NotaFiscalEletronica.InfIntermed = new List<InfIntermed>
                {
                    new InfIntermed
                    {
                        CNPJ = infNFe.infIntermed.CNPJ,
                        idCadIntTran = infNFe.infIntermed.idCadIntTran
                    }
                };
            }

            if (infNFe.autXML != null)
            {
                // Each autXML entry's Item, a CNPJ or CPF value, becomes one AutXml in the same
                // order. An empty array gives an empty list.
                nf.NotaFiscalEletronica.AutXML = infNFe.autXML.Select(x => new AutXml { CNPJCPF = x.Item }).ToList();
            }
        }

        /// <summary>
        /// Creates the NotaFiscalEletronica in one object initializer. The initializer covers
        /// identification, emitter, recipient, ICMS totals, additional info, authorization protocol
        /// and change amount. Every later setter depends on this instance. It dereferences infAdic,
        /// protNFe.infProt, pag and both address groups without null checks, so each of those must
        /// exist in the XML.
        /// </summary>
        private static void SetNotaFiscalEletronica(MelveLin.Faturamento.Models.Belrorix.procNFe.TNfeProc xml, RequestNFEntradaImportar nf)
        {
            // Enum-typed codes such as mod, indPres, indFinal, CRT and indIEDest are cast to int
            // and then turned into strings. A member with underlying value 1 becomes the string
            // "1", not the member name. cindIntermed is 1 when the deserializer marked indIntermed
            // as present in the XML, and 0 otherwise. The Protocolo authorization time is taken
            // from infProt.dhRecbto.
            nf.NotaFiscalEletronica = new NotaFiscalEletronica
            {
                Identificacao = new Ide
                {
                    cNF = Convert.ToDouble(xml.NFe.infNFe.ide.cNF),
                    cUF = (int)xml.NFe.infNFe.ide.cUF,
                    natOp = xml.NFe.infNFe.ide.natOp,
                    serie = Convert.ToInt32(xml.NFe.infNFe.ide.serie),
                    modNF = ((int)xml.NFe.infNFe.ide.mod).ToString(),
                    nNF = Convert.ToDouble(xml.NFe.infNFe.ide.nNF),
                    dhEmi = Convert.ToDateTime(xml.NFe.infNFe.ide.dhEmi),
                    dhSaiEnt = Convert.ToDateTime(xml.NFe.infNFe.ide.dhSaiEnt),
                    tpNF = xml.NFe.infNFe.ide.tpNF,
                    cMunFG = Convert.ToInt32(xml.NFe.infNFe.ide.cMunFG),
                    cDV = Convert.ToInt32(xml.NFe.infNFe.ide.cDV),
                    verProc = xml.NFe.infNFe.ide.verProc,
                    finNFe = xml.NFe.infNFe.ide.finNFe,
                    tpEmis = xml.NFe.infNFe.ide.tpEmis,
                    procEmi = xml.NFe.infNFe.ide.procEmi,
                    tpAmb = xml.NFe.infNFe.ide.tpAmb,
                    tpImp = xml.NFe.infNFe.ide.tpImp,
                    xJust = xml.NFe.infNFe.ide.xJust,
                    dhCont = Convert.ToDateTime(xml.NFe.infNFe.ide.dhCont),
                    idDest = (int)xml.NFe.infNFe.ide.idDest,
                    indPres = ((int)xml.NFe.infNFe.ide.indPres).ToString(),
                    indFinal = ((int)xml.NFe.infNFe.ide.indFinal).ToString(),
                    cindIntermed = xml.NFe.infNFe.ide.indIntermedSpecified != false ? 1 : 0,
                },
                ChaveDeAcesso = xml.NFe.infNFe.Id,
                Emitente = new Emitente
                {
                    xNome = xml.NFe.infNFe.emit.xNome,
                    xFant = xml.NFe.infNFe.emit.xFant,
                    CNPJ = xml.NFe.infNFe.emit.Item,
                    CPF = xml.NFe.infNFe.emit.Item,
                    IE = xml.NFe.infNFe.emit.IE,
                    IM = xml.NFe.infNFe.emit.IM,
                    IEST = xml.NFe.infNFe.emit.IEST,
                    CNAE = xml.NFe.infNFe.emit.CNAE,
                    Email = "",
                    CRT = ((int)xml.NFe.infNFe.emit.CRT).ToString(),
                    enderEmit = new Endereco
                    {
                        cMun = Convert.ToInt32(xml.NFe.infNFe.emit.enderEmit.cMun),
                        CEP = Convert.ToInt32(xml.NFe.infNFe.emit.enderEmit.CEP),
                        cPais = (int)xml.NFe.infNFe.emit.enderEmit.cPais,
                        xCpl = xml.NFe.infNFe.emit.enderEmit.xCpl,
                        nro = xml.NFe.infNFe.emit.enderEmit.nro,
                        xLgr = xml.NFe.infNFe.emit.enderEmit.xLgr,
                        xMun = xml.NFe.infNFe.emit.enderEmit.xMun,
                        UF = ((int)xml.NFe.infNFe.emit.enderEmit.UF).ToString(),
                        fone = xml.NFe.infNFe.emit.enderEmit.fone,
                        xBairro = xml.NFe.infNFe.emit.enderEmit.xBairro,
                        xPais = ((int)xml.NFe.infNFe.emit.enderEmit.xPais).ToString()
                    }
                },

                Destinatario = new Destinatario
                {
                    CNPJCPF = xml.NFe.infNFe.dest.Item,
                    IE = xml.NFe.infNFe.dest.IE,
                    xNome = xml.NFe.infNFe.dest.xNome,
                    ISUF = xml.NFe.infNFe.dest.ISUF,
                    Email = xml.NFe.infNFe.dest.email,
                    idEstrangeiro = "",
                    IM = xml.NFe.infNFe.dest.IM,
                    indIEDest = ((int)xml.NFe.infNFe.dest.indIEDest).ToString(),
                    enderDest = new Endereco
                    {
                        cMun = Convert.ToInt32(xml.NFe.infNFe.dest.enderDest.cMun),
                        CEP = Convert.ToInt32(xml.NFe.infNFe.dest.enderDest.CEP),
                        cPais = Convert.ToInt32(xml.NFe.infNFe.dest.enderDest.cPais),
                        xCpl = xml.NFe.infNFe.dest.enderDest.xCpl,
                        nro = xml.NFe.infNFe.dest.enderDest.nro,
                        xLgr = xml.NFe.infNFe.dest.enderDest.xLgr,
                        xMun = xml.NFe.infNFe.dest.enderDest.xMun,
                        UF = ((int)xml.NFe.infNFe.dest.enderDest.UF).ToString(),
                        fone = xml.NFe.infNFe.dest.enderDest.fone,
                        xBairro = xml.NFe.infNFe.dest.enderDest.xBairro,
                        xPais = xml.NFe.infNFe.dest.enderDest.xPais
                    }
                },
                TotalICMS = new TotalIcms
                {
                    vFrete = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vFrete),
                    vDesc = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vDesc),
                    vOutro = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vOutro),
                    vIPI = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vIPI),
                    vBCST = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vBCST),
                    vII = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vII),
                    vProd = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vProd),
                    vBC = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vBC),
                    vNF = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vNF),
                    vICMS = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vICMS),
                    vSeg = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vSeg),
                    vST = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vST),
                    vCOFINS = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vCOFINS),
                    vPIS = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vPIS),
                    vICMSDeson = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vICMSDeson),
                    vFCPUFDest = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vFCPUFDest),
                    vICMSUFRemet = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vICMSUFRemet),
                    vICMSUFDest = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vICMSUFDest),
                    vFCP = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vFCP),
                    vIPIDevol = Convert.ToDouble(xml.NFe.infNFe.total.ICMSTot.vIPIDevol)
                },
                infAdFisco = xml.NFe.infNFe.infAdic.infAdFisco,
                infCpl = xml.NFe.infNFe.infAdic.infCpl,
                Protocolo = new ProtocoloNFe
                {
                    DtHrAutorizacao = Convert.ToDateTime(xml.protNFe.infProt.dhRecbto),
                    nProt = xml.protNFe.infProt.nProt,
                    CMsg = xml.protNFe.infProt.cMsg,
                    XMsg = xml.protNFe.infProt.xMsg
                },
                vTroco = Convert.ToDouble(xml.NFe.infNFe.pag.vTroco)
            };
        }

        /// <summary>
        /// Rebuilds the payment list from pag.detPag. This replaces nf.NotaFiscalEletronica.pag
        /// entirely, while vTroco, which sits in the same pag group, was already set in
        /// SetNotaFiscalEletronica.
        /// </summary>
        private static void SetPag(MelveLin.Faturamento.Models.Belrorix.procNFe.TNfeProc xml, RequestNFEntradaImportar nf)
        {
            List<TPag> pag = new List<TPag>();

            // One TPag per detPag, in document order.
            foreach (MelveLin.Faturamento.Models.Belrorix.procNFe.TNFeInfNFePagDetPag det in xml.NFe.infNFe.pag.detPag)
            {
                // Missing xPag becomes an empty string. tPag is converted to an integer, so a
                // value such as "03" becomes 3.
                TPag tPag = new TPag
                {
                    vPag = Convert.ToDouble(det.vPag),
                    tPag = Convert.ToInt32(det.tPag),
                    xPag = det.xPag != null ? det.xPag : string.Empty,
                };
                // Card details are optional per payment. When the card group is absent, tPag.card
                // is not assigned.
                if (det.card != null)
                {
                    // tpIntegra is stored as its ToString result.
                    Tcard tcard = new Tcard
                    {
                        tpIntegra = det.card.tpIntegra.ToString(),
                        CNPJ = det.card.CNPJ,
                        tBand = det.card.tBand,
                        cAut = det.card.cAut
                    };
                    tPag.card = tcard;
                }

                pag.Add(tPag);
            }

            // Assigned even when empty, so an XML with no detPag items yields an empty list, not
            // null.
            nf.NotaFiscalEletronica.pag = pag;
        }

        /// <summary>
        /// Builds the tax breakdown for one item. Icms is only a fresh empty object, and PIS and
        /// COFINS keep just the ToString of their Item. The ST groups and ICMSUFDest are optional.
        /// Each of their values falls back to 0, or to an empty string for the indSoma flags, when
        /// the group is absent.
        /// </summary>
        private static void SetImposto(MelveLin.Faturamento.Models.Belrorix.procNFe.TNFeInfNFeDet det, Produto produto)
        {
            // vTotTrib and the PIS and COFINS groups are read without null checks, so each item
            // must carry them.
            produto.Imposto = new Imposto
            {
                vTotTrib = Convert.ToDouble(det.imposto.vTotTrib),
                Pis = new Pis
                {
                    CST = det.imposto.PIS.Item.ToString()
                },
                PisST = new PisSt
                {
                    vPIS = det.imposto.PISST != null ? Convert.ToDouble(det.imposto.PISST.vPIS) : 0,
                    indSomaPISST = det.imposto.PISST != null ? det.imposto.PISST.indSomaPISST.ToString() : string.Empty,
                },
                Icms = new Icms(),

                Cofins = new Cofins
                {
                    CST = det.imposto.COFINS.Item.ToString()
                },
                CofinsST = new ConfinsSt
                {
                    vCOFINS = det.imposto.COFINSST != null ? Convert.ToDouble(det.imposto.COFINSST.vCOFINS) : 0,
                    indSomaCOFINSST = det.imposto.COFINSST != null ? det.imposto.COFINSST.indSomaCOFINSST.ToString() : string.Empty
                },
                ICMSUFDest = new IcmsUfDest
                {
                    vFCPUFDest = det.imposto.ICMSUFDest != null ? Convert.ToDouble(det.imposto.ICMSUFDest.vFCPUFDest) : 0,
                    vICMSUFRemet = det.imposto.ICMSUFDest != null ? Convert.ToDouble(det.imposto.ICMSUFDest.vICMSUFRemet) : 0,
                    vBCUFDest = det.imposto.ICMSUFDest != null ? Convert.ToDouble(det.imposto.ICMSUFDest.vBCUFDest) : 0,
                    pICMSInter = det.imposto.ICMSUFDest != null ? Convert.ToDouble(det.imposto.ICMSUFDest.pICMSInter) : 0,
                    pICMSUFDest = det.imposto.ICMSUFDest != null ? Convert.ToDouble(det.imposto.ICMSUFDest.pICMSUFDest) : 0,
                    vICMSUFDest = det.imposto.ICMSUFDest != null ? Convert.ToDouble(det.imposto.ICMSUFDest.vICMSUFDest) : 0,
                    pFCPUFDest = det.imposto.ICMSUFDest != null ? Convert.ToDouble(det.imposto.ICMSUFDest.pFCPUFDest) : 0,
                    pICMSInterPart = det.imposto.ICMSUFDest != null ? Convert.ToDouble(det.imposto.ICMSUFDest.pICMSInterPart) : 0,
                    vBCFCPUFDest = det.imposto.ICMSUFDest != null ? Convert.ToDouble(det.imposto.ICMSUFDest.vBCFCPUFDest) : 0
                }
            };
        }

        /// <summary>
        /// Copies the cobr installments into Titulos when the cobr group is present. Each dup
        /// becomes a Titulo with its value, number and due date.
        /// </summary>
        private static void SetInfNfeCobr(MelveLin.Faturamento.Models.Belrorix.procNFe.TNfeProc xml, RequestNFEntradaImportar nf)
        {
            if (xml.NFe.infNFe.cobr != null)
            {
                List<Titulo> dup = new List<Titulo>();
                // Inside cobr, dup is iterated directly without a null check.
                foreach (MelveLin.Faturamento.Models.Belrorix.procNFe.TNFeInfNFeCobrDup det in xml.NFe.infNFe.cobr.dup)
                {
                    Titulo titulo = new Titulo
                    {
                        vDup = Convert.ToDouble(det.vDup),
                        nDup = det.nDup,
                        dVenc = Convert.ToDateTime(det.dVenc)
                    };
                    dup.Add(titulo);
                }

                // Titulos is assigned only when at least one installment was read. A cobr with
                // zero dup entries leaves Titulos untouched.
                if (dup.Count > 0)
                {
                    nf.NotaFiscalEletronica.Titulos = dup;
                }
            }
        }

        /// <summary>
        /// Handles two independent optional groups, exporta and transp. Either, both or neither may
        /// be copied.
        /// </summary>
        private static void SetInfNfeExpTranspNewMethod3(MelveLin.Faturamento.Models.Belrorix.procNFe.TNfeProc xml, RequestNFEntradaImportar nf)
        {
            if (xml.NFe.infNFe.exporta != null)
            {
                // UFSaidaPais is an enum cast to int and stored as a string in UFEmbarq.
                // xLocExporta goes to xLocEmbarq.
                Exporta exporta = new Exporta
                {
                    UFEmbarq = ((int)xml.NFe.infNFe.exporta.UFSaidaPais).ToString(),
                    xLocEmbarq = xml.NFe.infNFe.exporta.xLocExporta
                };

                nf.NotaFiscalEletronica.Exporta = exporta;
            }

            if (xml.NFe.infNFe.transp != null)
            {
                // Weights and volume counts are totals across all vol entries. Weights are summed
                // as decimal before one final cast to double, so volumes of 1.5 and 2.25 give
                // pesoL 3.75. Values from retTransp become 0 and transporta fields become empty
                // strings when those groups are missing.
                Frete fret = new Frete
                {
                    modFrete = xml.NFe.infNFe.transp.modFrete,
                    pesoL = (Double)xml.NFe.infNFe.transp.vol.Sum(x => Convert.ToDecimal(x.pesoL)),
                    pesoB = (Double)xml.NFe.infNFe.transp.vol.Sum(x => Convert.ToDecimal(x.pesoB)),
                    vServ = xml.NFe.infNFe.transp.retTransp != null ? Convert.ToDouble(xml.NFe.infNFe.transp.retTransp.vServ) : 0,
                    vBCRet = xml.NFe.infNFe.transp.retTransp != null ? Convert.ToDouble(xml.NFe.infNFe.transp.retTransp.vBCRet) : 0,
                    cMunFG = xml.NFe.infNFe.transp.retTransp != null ? Convert.ToInt32(xml.NFe.infNFe.transp.retTransp.cMunFG) : 0,
                    qVol = xml.NFe.infNFe.transp.vol.Sum(x => Convert.ToInt32(x.qVol)),
                    xMun = xml.NFe.infNFe.transp.transporta != null ? xml.NFe.infNFe.transp.transporta.xMun : string.Empty,
                    xEnder = xml.NFe.infNFe.transp.transporta != null ? xml.NFe.infNFe.transp.transporta.xEnder : string.Empty,
                };

                nf.NotaFiscalEletronica.Frete = fret;
            }
        }

        /// <summary>
        /// Copies retained-tax totals only when retTrib exists inside total. Each individual value
        /// is optional and defaults to 0.
        /// </summary>
        private static void SetInfNfeRetTrib(MelveLin.Faturamento.Models.Belrorix.procNFe.TNfeProc xml, RequestNFEntradaImportar nf)
        {
            if (xml.NFe.infNFe.total.retTrib != null)
            {
                TotalRetencaoTributos totalRet = new TotalRetencaoTributos
                {
                    vRetCOFINS = xml.NFe.infNFe.total.retTrib.vRetCOFINS != null ? Convert.ToDouble(xml.NFe.infNFe.total.retTrib.vRetCOFINS) : 0,
                    vRetPrev = xml.NFe.infNFe.total.retTrib.vRetPrev != null ? Convert.ToDouble(xml.NFe.infNFe.total.retTrib.vRetPrev) : 0,
                    vIRRF = xml.NFe.infNFe.total.retTrib.vIRRF != null ? Convert.ToDouble(xml.NFe.infNFe.total.retTrib.vIRRF) : 0,
                    vRetPIS = xml.NFe.infNFe.total.retTrib.vRetPIS != null ? Convert.ToDouble(xml.NFe.infNFe.total.retTrib.vRetPIS) : 0,
                    vBCRetPrev = xml.NFe.infNFe.total.retTrib.vBCRetPrev != null ? Convert.ToDouble(xml.NFe.infNFe.total.retTrib.vBCRetPrev) : 0,
                    vBCIRRF = xml.NFe.infNFe.total.retTrib.vBCIRRF != null ? Convert.ToDouble(xml.NFe.infNFe.total.retTrib.vBCIRRF) : 0,
                    vRetCSLL = xml.NFe.infNFe.total.retTrib.vRetCSLL != null ? Convert.ToDouble(xml.NFe.infNFe.total.retTrib.vRetCSLL) : 0,                    
                };

                nf.NotaFiscalEletronica.TotalRetencaoTributos = totalRet;
            }
        }

        /// <summary>
        /// Groups three unrelated optional blocks: contributor observations, fiscal observations
        /// and ISSQN totals. Each is copied only when present.
        /// </summary>
        private static void SetInfNfeObsCFIssqnTot(MelveLin.Faturamento.Models.Belrorix.procNFe.TNfeProc xml, RequestNFEntradaImportar nf)
        {
            // infAdic itself is assumed present here, as in SetNotaFiscalEletronica. Only its
            // obsCont and obsFisco arrays are checked.
            if (xml.NFe.infNFe.infAdic.obsCont != null)
            {
                // Pairs of xCampo and xTexto are copied one to one, keeping document order.
                List<ObsCont> obsConts = new List<ObsCont>();
                foreach (MelveLin.Faturamento.Models.Belrorix.procNFe.TNFeInfNFeInfAdicObsCont det in xml.NFe.infNFe.infAdic.obsCont)
                {
                    ObsCont obsCont = new ObsCont
                    {
                        xCampo = det.xCampo,
                        xTexto = det.xTexto
                    };
                    obsConts.Add(obsCont);
                }

                nf.NotaFiscalEletronica.ObsCont = obsConts;
            }

            if (xml.NFe.infNFe.infAdic.obsFisco != null)
            {
                // Same copy as the obsCont block, but into ObsFisco objects.
                List<ObsFisco> obsConts = new List<ObsFisco>();
                foreach (MelveLin.Faturamento.Models.Belrorix.procNFe.TNFeInfNFeInfAdicObsFisco det in xml.NFe.infNFe.infAdic.obsFisco)
                {
                    ObsFisco obsCont = new ObsFisco
                    {
                        xCampo = det.xCampo,
                        xTexto = det.xTexto
                    };
                    obsConts.Add(obsCont);
                }

                nf.NotaFiscalEletronica.ObsFisco = obsConts;
            }

            if (xml.NFe.infNFe.total.ISSQNtot != null)
            {
                // Inside ISSQNtot every value is converted directly. cRegTrib is an enum stored as
                // its integer value in string form.
                TotalIssqn totalIssqn = new TotalIssqn
                {
                    vCOFINS = Convert.ToDouble(xml.NFe.infNFe.total.ISSQNtot.vCOFINS),
                    vServ = Convert.ToDouble(xml.NFe.infNFe.total.ISSQNtot.vServ),
                    vPIS = Convert.ToDouble(xml.NFe.infNFe.total.ISSQNtot.vPIS),
                    vBC = Convert.ToDouble(xml.NFe.infNFe.total.ISSQNtot.vBC),
                    vISS = Convert.ToDouble(xml.NFe.infNFe.total.ISSQNtot.vISS),
                    vDescIncond = Convert.ToDouble(xml.NFe.infNFe.total.ISSQNtot.vDescIncond),
                    dCompet = Convert.ToDateTime(xml.NFe.infNFe.total.ISSQNtot.dCompet),
                    cRegTrib = ((int)xml.NFe.infNFe.total.ISSQNtot.cRegTrib).ToString(),
                    vISSRet = Convert.ToDouble(xml.NFe.infNFe.total.ISSQNtot.vISSRet),
                    vDescCond = Convert.ToDouble(xml.NFe.infNFe.total.ISSQNtot.vDescCond),
                    vDeducao = Convert.ToDouble(xml.NFe.infNFe.total.ISSQNtot.vDeducao),
                    vOutro = Convert.ToDouble(xml.NFe.infNFe.total.ISSQNtot.vOutro)
                };

                nf.NotaFiscalEletronica.TotalISSQN = totalIssqn;
            }
        }

        /// <summary>
        /// Maps the delivery (entrega) and pickup (retirada) addresses into the same Local shape,
        /// each only when present. The two blocks are identical apart from their source.
        /// </summary>
        private static void SetInfNfeEntRet(MelveLin.Faturamento.Models.Belrorix.procNFe.TNfeProc xml, RequestNFEntradaImportar nf)
        {
            if (xml.NFe.infNFe.entrega != null)
            {
                // UF here uses ToString directly, unlike the emitter and recipient addresses,
                // which cast UF to int first. cMun, CEP and cPais are copied as they are, without
                // numeric conversion.
                nf.NotaFiscalEletronica.LocalEntrega = new Local
                {
                    Logradouro = xml.NFe.infNFe.entrega.xLgr,
                    Email = xml.NFe.infNFe.entrega.email,
                    Bairro = xml.NFe.infNFe.entrega.xBairro,
                    UF = xml.NFe.infNFe.entrega.UF.ToString(),
                    CodMunicipio = xml.NFe.infNFe.entrega.cMun,
                    NomeMunicipio = xml.NFe.infNFe.entrega.xMun,
                    CEP = xml.NFe.infNFe.entrega.CEP,
                    CpfCnpj = xml.NFe.infNFe.entrega.Item,
                    IE = xml.NFe.infNFe.entrega.IE,
                    Numero = xml.NFe.infNFe.entrega.nro,
                    CodPais = xml.NFe.infNFe.entrega.cPais,
                    Complemento = xml.NFe.infNFe.entrega.xCpl,
                    NomePais = xml.NFe.infNFe.entrega.xPais,
                    Nome = xml.NFe.infNFe.entrega.xNome,
                    Telefone = xml.NFe.infNFe.entrega.fone,
                };
            }

            if (xml.NFe.infNFe.retirada != null)
            {
                // Mirrors the entrega mapping field for field, sourcing from retirada and writing
                // to LocalRetirada.
                nf.NotaFiscalEletronica.LocalRetirada = new Local
                {
                    Logradouro = xml.NFe.infNFe.retirada.xLgr,
                    Email = xml.NFe.infNFe.retirada.email,
                    Bairro = xml.NFe.infNFe.retirada.xBairro,
                    UF = xml.NFe.infNFe.retirada.UF.ToString(),
                    CodMunicipio = xml.NFe.infNFe.retirada.cMun,
                    NomeMunicipio = xml.NFe.infNFe.retirada.xMun,
                    CEP = xml.NFe.infNFe.retirada.CEP,
                    CpfCnpj = xml.NFe.infNFe.retirada.Item,
                    IE = xml.NFe.infNFe.retirada.IE,
                    Numero = xml.NFe.infNFe.retirada.nro,
                    CodPais = xml.NFe.infNFe.retirada.cPais,
                    Complemento = xml.NFe.infNFe.retirada.xCpl,
                    NomePais = xml.NFe.infNFe.retirada.xPais,
                    Nome = xml.NFe.infNFe.retirada.xNome,
                    Telefone = xml.NFe.infNFe.retirada.fone,
                };
            }


        }
    }
}
