/*
 * Collects helpers used around fiscal and sales processing: per-revenda and per-client tax flags,
 * item data for ICMS retained calculations, the exempted ("desonerado") ICMS value of a vehicle,
 * ISSQN rounding, replacement cost, time and XML conversions, image preparation for two PDF
 * libraries, and filtering of empresa/revenda lists by user menu rights. Static lookups read
 * through Conexao.GetInstance() with values written into the SQL text, while most instance methods
 * go through DbContext with named parameters. The methods hold no state of their own in this part
 * of the class and can be called in any order. CalculaICMSDesoneradoVeiculo is the longest path,
 * chaining revenda flags, tax-code resolution, CFOP lookup and CFOP rates into one value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using iText.IO.Image;
using iTextSharp.text;
using MelveLin.DTO;
using MelveLin.DTO.Models.Barramentos.BarramentoBeltaro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using RestSharp;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {
        /// <summary>
        /// Maps a one-letter category code to its display label, padded with a space on each side.
        /// Any unlisted letter yields "0" rather than an empty string, so callers can tell an
        /// unknown code from a blank label.
        /// </summary>
        public static string PegaDescricaoCategoria(char tipoCategoria)
        {
            string descricaoCategoria = "";

            switch (tipoCategoria)
            {
                case 'A':
                    descricaoCategoria = " Acessórios ";
                    break;
                case 'C':
                    descricaoCategoria = " Combustíveis ";
                    break;
                case 'L':
                    descricaoCategoria = " Lubrificantes ";
                    break;
                case 'O':
                    descricaoCategoria = " Outros ";
                    break;
                case 'P':
                    descricaoCategoria = " Peças ";
                    break;
                case 'S':
                    descricaoCategoria = " Serviços ";
                    break;
                case 'V':
                    descricaoCategoria = " Veículos ";
                    break;
                default:
                    descricaoCategoria = "0";
                    break;
            }

            return descricaoCategoria;
        }

        private static char ClienteOrgaoPublico(int codigoCliente)
        {
            // A null EH_ORGAO_PUBLICO is read as 'N', so a client with a row but no flag counts as
            // not a public body.
            string sql = $@"SELECT coalesce(EH_ORGAO_PUBLICO, 'N')  FROM FAT_PESSOA_JURIDICA WHERE CLIENTE = {codigoCliente} ";
            return Conexao.GetInstance().GetScalar<char>(sql);
        }

        public static bool SomaICMSSTBasePCC(int empresa, int revenda)
        {
            // Only an explicit 'S' turns the option on; a null column is coalesced to 'N' and any
            // other value also gives false.
            string sql = $"Select coalesce(BASE_PCC_TPROD_ICMSST, 'N') from GER_REVENDA where EMPRESA = {empresa} and REVENDA = {revenda} ";
            char somaICMSST = Conexao.GetInstance().GetScalar<char>(sql);
            return somaICMSST == 'S';
        }

        public static string VerificaConsumidorFinal(int empresa, int revenda, long contato)
        {
            // The column is returned as stored, with no default, so callers must handle null when
            // FAT_DADO_ADICIONAL has no row or no value.
            string sql = $@"SELECT CONSUMIDOR_FINAL FROM FAT_DADO_ADICIONAL where EMPRESA = {empresa} and REVENDA = {revenda} and CONTATO = {contato}";
            return Conexao.GetInstance().GetScalar<string>(sql);
        }

        public static PecParametroAuxiliarModel ParametroPecasIcmsSt(int empresa, int revenda)
        {
            // ParaBaseIcmsRetido falls back to 'N' when unset, while CategoriaPecasST is passed
            // through as stored; the result comes from the single PEC_PARAMETRO row of the
            // revenda.
            string sql = $@"select CATEGORIA_PECAS_ST as CategoriaPecasST, COALESCE(PARA_BASE_ICMS_RETIDO,'N') as ParaBaseIcmsRetido from PEC_PARAMETRO where EMPRESA = {empresa} and REVENDA = {revenda}";
            return Conexao.GetInstance().Obter<PecParametroAuxiliarModel>(sql, false);
        }

        public static DadosClienteAtendimentoOficina BuscaDadosClienteOficina(int empresa, int revenda, long contato, int clienteEmissaoNf = -1)
        {

            // When clienteEmissaoNf is positive that client is joined directly; otherwise the
            // invoice client of the service order wins and the contact's client is the fallback. A
            // legal entity without an inscrição estadual gets "ISENTO", a natural person gets an
            // empty string, and PctCargaTribMedia is only read for delivery state MT, 0 elsewhere.
            string sql = $@"Select FCL.CLIENTE,
                                FCL.NOME NomeCliente,
                                FCL.UF_ENTREGA UfEntrega,
                                COALESCE(FPJ.INSCRICAO_ESTADUAL, case FCL.FISJUR when 'J' then 'ISENTO' else '' end) InscricaoEstadual,
                                COALESCE(FCL.ENQUADRADO_NO_SIMPLES,'N') EnquadradoNoSimples,
                                case FCL.UF_ENTREGA when 'MT' then coalesce(FCL.PCT_CARGA_TRIB_MEDIA,0) else 0 end PctCargaTribMedia,
                                COALESCE(FCL.PRODUTOR_RURAL,'N') ProdutorRural,
                                FCL.FISJUR FisicaJuridica,
                                COALESCE(FPJ.EH_ORGAO_PUBLICO,'N') EhOrgaoPublico,
                                FPJ.INDICADOR_INSCRICAO_ESTADUAL IndicadorJuridico,
                                COALESCE(FPF.INSCRICAO_ESTADUAL, '') IeProdutor,
                                FCL.INDICADOR_IE IndicadorProdutor,
                                COALESCE(ICMSST_PELA_DIFAL,'N') IcmsStPelaDifal,
                                COALESCE(FCL.CALCULA_ICMRET_VENDA_DE,'N') CalculaIcmRetidoVendaDe
                           from OFI_ATENDIMENTO OAT
                          inner join CAC_CONTATO CC on (CC.EMPRESA = OAT.EMPRESA and CC.REVENDA = OAT.REVENDA and CC.CONTATO = OAT.CONTATO)
                          inner join FAT_CLIENTE FCL on (FCL.CLIENTE = {(clienteEmissaoNf > 0 ? clienteEmissaoNf.ToString() : $" COALESCE(OAT.CLIENTE_EMISSAO_NF, CC.CLIENTE) ")})
                           left outer join FAT_PESSOA_JURIDICA FPJ on FPJ.CLIENTE = FCL.CLIENTE
                           left outer join FAT_PESSOA_FISICA FPF on FPF.CLIENTE = FCL.CLIENTE
                           left join GER_ESTADO GE on (GE.UF = FCL.UF_ENTREGA)
                          where OAT.EMPRESA = {empresa} 
                            and OAT.REVENDA = {revenda} 
                            and OAT.CONTATO = {contato} ";


            DadosClienteAtendimentoOficina retorno = Conexao.GetInstance().Obter<DadosClienteAtendimentoOficina>(sql, true);
            // No row means the service order or its client was not found; the 412 exception stops
            // the caller instead of returning null.
            if (retorno == null)
            {
                throw new BeltaroException("Este cliente não existe, favor pesquisar um contato válido!", new StackTrace(true), 412);
            }

            return retorno;

        }

        public static DadosItemEstoqueModel ObterDadosItem(int empresa, int revenda, int itemEstoque, char? paraBaseIcmsRetido)
        {
            string sql = $@"select PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub, 
                                 PIE.ALIQUOTA_IPI as AliquotaIpi,    
                                 PIE.IPI_VENDA as IpiVenda,       
                                 PIE.PRECO_PUBLICO_ATUAL as PrecoPublicoAtual, 
                                 PIE.CODIGO_TRIBUTACAO_S as CodigoTributacaoS, 
                                 PIE.CATEGORIA as Categoria,       
                                 PIE.FORNECEDOR as Fornecedor,      
                                 PIE.POSICAO_FISCAL as PosicaoFiscal,
                                 PIE.ITEM_DE_FABRICA as ItemDeFabrica,
                                 PIR.BASE_ICMS_RETIDO as BaseIcmsRetido,
                                 PIR.QTD_CONTABIL as QuantidadeContabil,    
                                 PIR.VAL_ESTOQUE_SEM_ICMSRET as ValorEstoqueSemIcmsRet, ";

            // A null paraBaseIcmsRetido compares unequal to 'V', so only an explicit 'V' takes the
            // profit margin from the revenda's item row; every other value takes it from the item
            // category.
            if (paraBaseIcmsRetido.Equals('V'))
            {
                sql += " PIR.PCT_MARGEM_LUCRO as PctMargemLucroItem, ";
            }
            else
            {
                sql += "PC.PCT_MARGEM_LUCRO as PctMargemLucroItem, ";
            }
            // All joins past PEC_ITEM_ESTOQUE are left outer joins, so revenda, category and
            // tax-code columns may come back null when those rows are missing.
            sql += $@" GCT.SUBSTITUICAO as Solicitacao
                      from PEC_ITEM_ESTOQUE PIE
                       left outer join PEC_ITEM_REVENDA PIR ON (PIE.EMPRESA = PIR.EMPRESA AND PIR.REVENDA = {revenda} AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                       left outer join PEC_CATEGORIA PC ON (PIE.EMPRESA = PC.EMPRESA AND PIE.CATEGORIA = PC.CATEGORIA)
                       left outer join GER_CODIGO_TRIBUTACAO GCT ON (PIE.EMPRESA = GCT.EMPRESA AND PIE.CODIGO_TRIBUTACAO_S = GCT.CODIGO_TRIBUTACAO)
                      where PIE.EMPRESA = {empresa}
                        and PIE.ITEM_ESTOQUE = {itemEstoque} ";

            return Conexao.GetInstance().Obter<DadosItemEstoqueModel>(sql, true);
        }

        public Boolean ComparaPontoFlutuante(double a, double b)
        {
            // Treats values closer than 1E-09 as equal, so 0.1 + 0.2 and 0.3 compare as equal here
            // although == would not.
            if (Math.Abs(a - b) < 1E-09)
                return true;
            else
                return false;
        }


        /// <summary>
        /// Returns the exempted ICMS of a vehicle sale, or 0 when the operation does not qualify. A
        /// positive CodigoTributacaoVeiculo is used as given, otherwise it is read from
        /// VEI_VEICULO. RetornaCodTributacao then resolves the effective tax code, whose base,
        /// reduction and CST drive the formula. The CFOP's ICMS rate is the aliquot, and for RJ the
        /// FAT_CFOP_UF surcharge is added in the new-formula branch.
        /// </summary>
        public double CalculaICMSDesoneradoVeiculo(
            String Veiculo, int CodigoCliente, String CodigoTrasicao, int CodigoTributacaoVeiculo, double ValLiquedoVeiculo,
            int Empresa, int Revenda, int IndicadorPresenca = 0)

        {
            FuncoesGerais fCNP = new FuncoesGerais();

            double RetornoFuncao = 0;
            double ValAliquotaICM = 0, ValAliquotaIcmBeneficio;

            int iplcCodCFO;

            bool VeiculoEmpresaSudeste, UtlSuframaNordeste;
            string CodigoCST, IARevendaUfRevenda;

            FatCodFiscalOperacaoPropostaModel oQrAuxiliar;
            GerCodigoTributacaoModel qGerCodTrib;
            // The same nullable variable is reused for two GER_REVENDA flags: first
            // ICMSDESONERADO_NOVAFORMULA, which selects the gross-up formula, then
            // UTILIZA_SUFRAMA_NORDESTE.
            char? lcPCFormulaAntiga = DbContext.ObterScalar<char?>($@"select  ICMSDESONERADO_NOVAFORMULA 
                                                                          from GER_REVENDA 
                                                                         where EMPRESA = :Empresa
                                                                          and REVENDA = :Revenda", new { Empresa, Revenda });

            VeiculoEmpresaSudeste = (lcPCFormulaAntiga == 'S');

            lcPCFormulaAntiga = DbContext.ObterScalar<char?>($@"select  UTILIZA_SUFRAMA_NORDESTE 
                                                                          from GER_REVENDA 
                                                                         where EMPRESA = :Empresa
                                                                          and REVENDA = :Revenda", new { Empresa, Revenda });

            if (lcPCFormulaAntiga == 'S')
            {
                UtlSuframaNordeste = true;
            }
            else
            {
                UtlSuframaNordeste = false;
            }

            //se a var foi passo como parametro, usa ela, caso não, vai do db e pega o codigo do veiculo
            CodigoTributacaoVeiculo = CodigoTributacaoVeiculo > 0
                ? CodigoTributacaoVeiculo
                : DbContext.ObterScalar<int>($@"select TRIBUTA_VEICULO 
                                                                           from VEI_VEICULO 
                                                                          where EMPRESA = :Empresa
                                                                            and VEICULO = :Veiculo",
                    new { Empresa, Veiculo });

            int CodigoTributacao = fCNP.RetornaCodTributacao(Empresa, Revenda, CodigoTrasicao, CodigoTributacaoVeiculo, CodigoCliente,
                null, IndicadorPresenca);

            // With the new CST/CFOP reference the resolved tax code replaces the vehicle's own
            // code, and that code is then what RetornaCFO receives.
            if (UtilizaNovaRefCTCFOP())
            {
                CodigoTributacaoVeiculo = CodigoTributacao;
            }

            qGerCodTrib = GerCodigoTributacaoModulo.GetGerCodigoTributacao(Empresa, CodigoTributacao, true);

            double lcBaseICM = Convert.ToDouble(qGerCodTrib.BaseICM);
            double lcPercRedBaseICM = Convert.ToDouble(qGerCodTrib.PercRedBaseICM);
            CodigoCST = qGerCodTrib.CodigoCST;

            IARevendaUfRevenda = DbContext.ObterScalar<string>(@"SELECT UF 
                                                            FROM GER_REVENDA 
                                                           WHERE EMPRESA = :Empresa
                                                             AND REVENDA =  :Revenda", new { Empresa, Revenda });

            // Only operations with fiscal operation "1" and no substitution are calculated, unless
            // either revenda flag forces the calculation anyway.
            if ((qGerCodTrib.OperacaoFiscal == "1" && qGerCodTrib.Substituicao != "S") || VeiculoEmpresaSudeste || UtlSuframaNordeste)
            {
                iplcCodCFO = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(
                    Empresa, Revenda, IARevendaUfRevenda, CodigoTrasicao, CodigoCliente, CodigoTributacaoVeiculo, "V", "", null, IndicadorPresenca, null, null, 0);
                // A CFOP of -1 means none was found, and the method throws instead of returning 0.
                if (iplcCodCFO == -1)
                {
                    throw new BeltaroException("Não irá calcular o valor do ICMS!", null, default(int?));
                }

                double iplcAliquotaCombustivelPobre = 0;
                if (IARevendaUfRevenda == "RJ")
                {
                    iplcAliquotaCombustivelPobre = DbContext.ObterScalar<double>(@"select ALIQ_ICMS_COMB_POBRE 
                                                                           from FAT_CFOP_UF 
                                                                          where EMPRESA = :Empresa 
                                                                            and REVENDA = :Revenda
                                                                            and CODFISCAL_OPERACAO = :iLcCodCFO
                                                                            and UF = :UFRevendaItem",
                        new { Empresa, Revenda, iLcCodCFO = iplcCodCFO, UFRevendaItem = IARevendaUfRevenda });
                }

                oQrAuxiliar = DbContext.Obter<FatCodFiscalOperacaoPropostaModel>(@"select  ALIQUOTA_ICMS AliquotaIcms, ANTECIPACAO Antecipacao, ICMS_RETIDO_SUBST ICMSRetidoSubst
                                                          from FAT_CODFISCAL_OPERACAO 
                                                         where EMPRESA = :Empresa
                                                           and REVENDA = :Revenda
                                                           and CODFISCAL_OPERACAO = :iLcCodCFO",
                    new { Empresa, Revenda, iLcCodCFO = iplcCodCFO });

                // A positive CFOP rate is required; CFOPs with anticipation or retained ICMS by
                // substitution are skipped unless the Suframa Nordeste flag is on.
                if (oQrAuxiliar.AliquotaIcms > 0 && ((oQrAuxiliar.Antecipacao != 'S' && oQrAuxiliar.ICMSRetidoSubst != 'S') || UtlSuframaNordeste))
                {
                    if (VeiculoEmpresaSudeste)
                    {
                        ValAliquotaIcmBeneficio = Convert.ToDouble(oQrAuxiliar.AliquotaIcms) + iplcAliquotaCombustivelPobre;
                        // CST 30/40 grosses the value up by the rate. Example: value 10000 and
                        // rate 12 give 10000 / 0.88 × 0.12 = 1363.64 before rounding.
                        if (CodigoCST == "030" || CodigoCST == "30" || CodigoCST == "040" || CodigoCST == "40")
                        {
                            RetornoFuncao = CNPUtils.RoundToCNP(((Convert.ToDouble(ValLiquedoVeiculo)
                                                                                / (1 - (ValAliquotaIcmBeneficio / 100)))
                                                                       * (ValAliquotaIcmBeneficio / 100)), -2);
                        }
                        else if (CodigoCST == "020" || CodigoCST == "20" || CodigoCST == "070" || CodigoCST == "70")
                        {
                            // The reduction percentage is used when set, otherwise the tax code's
                            // base percentage takes its place in the formula.
                            double lcUtilPercRedBaseICM;
                            if (lcPercRedBaseICM > 0)
                            {
                                lcUtilPercRedBaseICM = lcPercRedBaseICM;
                            }
                            else
                            {
                                lcUtilPercRedBaseICM = lcBaseICM;
                            }

                            // Example for CST 20/70: value 10000, rate 12, reduction 30 give 10000
                            // × (1 − 0.12 × 0.7) / 0.88 − 10000 = 409.09 before rounding. Any CST
                            // outside 20, 30, 40 and 70 leaves RetornoFuncao at 0.
                            RetornoFuncao = CNPUtils.RoundToCNP(
                            (((ValLiquedoVeiculo
                            * (1 - (ValAliquotaIcmBeneficio / 100)
                            * (1 - (lcUtilPercRedBaseICM / 100))))
                            / (1 - (ValAliquotaIcmBeneficio / 100))) - ValLiquedoVeiculo)
                            , -2);
                        }

                        return CNPUtils.RoundToCNP(RetornoFuncao, -2);
                    }
                    else
                    {
                        // Without the new formula the value is base times rate. Example: value
                        // 10000 with base 100 gives 10000 after the inner rounding and division,
                        // and 12% of that is 1200.
                        RetornoFuncao = CNPUtils.RoundToCNP(
                        (CNPUtils.RoundToCNP((Convert.ToDouble(ValLiquedoVeiculo) * lcBaseICM), -2) / 100)
                        * ((Convert.ToDouble(oQrAuxiliar.AliquotaIcms)) / 100), -2);
                    }

                    return CNPUtils.RoundToCNP(RetornoFuncao, -2);
                }
            }
            // ValAliquotaICM is never assigned after its declaration, so every path that skips the
            // calculation returns 0.
            return ValAliquotaICM;
        }

        /// <summary>
        /// Builds an iTextSharp image from raw bytes; when the library rejects the format,
        /// SkiaSharp decodes the bytes and the image is rebuilt from the decoded bitmap as PNG.
        /// </summary>
        public static iTextSharp.text.Image PreparaImagemPDF(byte[] array)
        {
            try
            {
                return iTextSharp.text.Image.GetInstance(array);
            }
            catch (Exception ex)
            {
                return iTextSharp.text.Image.GetInstance(SkiaSharp.SKBitmap.Decode(array), SkiaSharp.SKEncodedImageFormat.Png);
            }
        }

        /// <summary>
        /// Same fallback for the iText element API: unreadable bytes are loaded through
        /// System.Drawing and converted again with the ToByte extension before ImageDataFactory
        /// tries again. An exception from the fallback is not caught.
        /// </summary>
        public static iText.IO.Image.ImageData PreparaImagemPDFElement(byte[] array)
        {
            try
            {
                return iText.IO.Image.ImageDataFactory.Create(array);
            }
            catch (Exception ex)
            {
                using (System.Drawing.Image imagem = System.Drawing.Image.FromStream(new MemoryStream(array)))
                {
                    return iText.IO.Image.ImageDataFactory.Create(imagem.ToByte(null));

                }
            }
        }

        public decimal ConverteSegundoParaCentesimal(decimal segundos)
        {
            // Converts seconds to decimal hours with two places and banker's rounding. Example:
            // 5400 seconds give 1.50, and an exact half such as 0.125 rounds to 0.12.
            decimal carga = Math.Round((segundos / new decimal(3600)), 2, MidpointRounding.ToEven);
            return carga;
        }

        public decimal ConverteCentesimalParaSegundo(decimal centesimal)
        {
            // Inverse of the conversion above: 1.5 hours gives 5400.00 seconds, also with banker's
            // rounding to two places.
            decimal carga = Math.Round((centesimal * new Decimal(3600)), 2, MidpointRounding.ToEven);
            return carga;
        }

        /// <summary>
        /// Reads an integer in HHMM form and formats it as hours and two-digit minutes. Example:
        /// 1305 gives minute 5 and hour part 1300, so the result is "13:05"; 930 gives "9:30".
        /// </summary>
        public static string FormataHrMn(Int32 pDataHora)
        {
            Int32 lMinuto = 0;
            string lDataHora = "";
            lMinuto = pDataHora % 100;
            Int32 lHora = (pDataHora - lMinuto);
            if (lMinuto < 10)
                lDataHora = "0";
            lDataHora = lDataHora + lMinuto.ToString();

            return Convert.ToString((lHora / 100)) + ":" + lDataHora;
        }

        /// <summary>
        /// The user's name is looked up only when the caller passes none; the function description
        /// is always looked up, and both go into a fixed permission-denied message.
        /// </summary>
        public static string MontaMensagemFuncaoUsuario(Int32 pCodigoUsuario, Int32 pCodigoFuncao, string pNomeUsuario = null)
        {
            System.String lDescricaoFuncao;
            if (pNomeUsuario == null)
            {
                pNomeUsuario = Conexao.GetInstance().GetScalar<string>("Select NOME From GER_USUARIO Where USUARIO = " + pCodigoUsuario.ToString());
            }

            lDescricaoFuncao = Conexao.GetInstance().GetScalar<string>("Select DES_FUNCAO From GER_FUNCAO Where FUNCAO = " + pCodigoFuncao.ToString());

            return String.Format("Usuário [{0} - {1}] não possui a função [{2} - {3}]", pCodigoUsuario, pNomeUsuario, pCodigoFuncao, lDescricaoFuncao);
        }

        public static T XmlParaObjeto<T>(string xml)
        {
            // Null or empty XML yields default(T) with no exception. Any parse or deserialization
            // error is rethrown as a 412 BeltaroException carrying the original message.
            if (string.IsNullOrEmpty(xml)) return default(T);

            try
            {
                var serializer = new XmlSerializer(typeof(T));
                var doc = new XmlDocument();
                doc.LoadXml(xml);
                var xnReader = new XmlNodeReader(doc);
                return (T)serializer.Deserialize(xnReader);
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao converter o XML para objeto.", ex.Message, null, 412);
            }
        }

        public static string ObjetoParaXml<T>(T obj)
        {
            // Serializes with indentation, no XML declaration and an empty namespace set, so the
            // root element gets no xsi or xsd namespace attributes; a null object returns null.
            if (obj == null) return null;

            var sw = new StringWriter();
            var settings = new XmlWriterSettings() { Indent = true, OmitXmlDeclaration = true };
            var xmlWriter = XmlWriter.Create(sw, settings);

            var ns = new XmlSerializerNamespaces(new XmlQualifiedName[] { XmlQualifiedName.Empty });
            var serializer = new XmlSerializer(typeof(T));
            serializer.Serialize(xmlWriter, obj, ns);

            return sw.ToString();
        }

        /// <summary>
        /// Only an exception thrown while building or sending the request becomes a 412
        /// BeltaroException. The response returned by Execute is not inspected.
        /// </summary>
        public static void RegistrarLogBarramento(LogModel model)
        {
            try
            {
                var client = new RestClient("https://auto-barramento.example/LogDeProcessos");
                var request = new RestRequest(Method.POST);
                request.AddHeader("Cache-Control", "no-cache");
                request.AddHeader("Accept", "application/json");
                request.AddHeader("Content-Type", "application/json");

                var body = new { processo = model.Processo, systemEndpoint = model.EndpointShort, chave = model.Chave, log = model };

                request.AddJsonBody(body);
                client.Execute(request);
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Não foi possível registrar o log de comunicação no barramento.", ex.Message, null, 412);
            }
        }

        /// <summary>
        /// Returns the last path segment. Example: "api/pecas/consulta" gives "consulta", while a
        /// trailing slash gives an empty string; blank input returns "".
        /// </summary>
        public static string ObtemMetodo(string metodo)
        {
            if (string.IsNullOrWhiteSpace(metodo)) return "";

            return metodo.Split("/").Last();
        }

        /// <summary>
        /// Copia de ClipperDMS/Fontes/pecas/pc_custo.prg
        /// Function CALC_CUSTO_REPOS(iplcREGIAO, iplcREVENDA, iplcFORNECEDOR, iplcItemEstoque, iplcEmpresa)
        /// </summary>
        public double CalculaCustoReposicao(int pEmpresa, int pRevenda, int pItemEstoque, IDbTransaction dbTransaction = null)
        {
            // The calculation runs inside the database function CUSTO_REPOS; the optional
            // transaction is passed through so the read can join the caller's unit of work.
            string sql = FormataSqlCustoReposicao();

            return DbContext.ObterScalar<double>(sql, new { Empresa = pEmpresa, Revenda = pRevenda, ItemEstoque = pItemEstoque }, dbTransaction);
        }

        public string FormataSqlCustoReposicao()
        {
            // SQL Server needs the dbo schema prefix to call the scalar function; the other branch
            // also filters GER_DBVERSAO on a non-null VERSAO. DISTINCT collapses the one value per
            // version row into a single result.
            if (DbContext.IsSqlServer())
                return "Select Distinct dbo.CUSTO_REPOS(:Empresa, :Revenda, :ItemEstoque) CUSTO_REPOSICAO From GER_DBVERSAO";
            else
                return "Select Distinct CUSTO_REPOS(:Empresa, :Revenda, :ItemEstoque) CUSTO_REPOSICAO From GER_DBVERSAO Where VERSAO IS NOT NULL";
        }

        /// <summary>
        /// "S" rounds with RoundToCNP and "C" uses ABNT rounding to 2 places with a 0.00001
        /// tolerance; any other flag truncates to whole units. Example: base 1234.56 at 5% is
        /// 61.728, which the default branch turns into 61.
        /// </summary>
        public double ArredondamentoISSQN(string pArredondaISSQN, double pBaseISSQN, double pAliquotaISSQN)
        {
            switch (pArredondaISSQN)
            {
                case "S":
                    return CNPUtils.RoundToCNP(pBaseISSQN * (pAliquotaISSQN / 100), -2);
                case "C":
                    return CNPUtils.RoundABNT(pBaseISSQN * (pAliquotaISSQN / 100), 2, 0.00001);
                default:
                    return Math.Truncate(pBaseISSQN * (pAliquotaISSQN / 100));
            }
        }


        /// <summary>
        /// Copies every readable public property of entrada into a new Retorno property of the same
        /// name, so reference-type values end up shared, not cloned. Retorno needs a public
        /// parameterless constructor, and SetValue throws when a matching property has an
        /// incompatible type or no setter.
        /// </summary>
        public Retorno CopiaSuperficial<Retorno>(object entrada)
        {
            var entradaProp = entrada.GetType().GetProperties();
            if (entradaProp == null)
            {
                entradaProp = new System.Reflection.PropertyInfo[0];

            }

            var type = typeof(Retorno);
            Retorno retorno = (Retorno)type.GetConstructor(Type.EmptyTypes).Invoke(null);

            foreach (var ent in entradaProp)
            {
                var propRetorno = type.GetProperty(ent.Name);
                if (propRetorno != null)
                {
                    propRetorno.SetValue(retorno, ent.GetValue(entrada));
                }
            }

            return retorno;
        }

        /// <summary>
        /// Filters a list of companies or revendas down to those where the user has the given menu.
        /// Users with code 0 or group 0 get campo back unchanged. "ER" expects "emp.rev" pairs, "E"
        /// company codes and "R" revenda codes checked against empresaUsuarioLogado; any other mode
        /// gives FiltroVirgula of an empty string.
        /// </summary>
        public string VerificaEmpresaRevenda(string campo, string empresaRevenda, int menu, int usuario, int empresaUsuarioLogado)
        {
            int lnIndice = 1;
            string lcEmpresaRev;
            string lcCodigoEmpRev = "";
            string lcEmpresa;
            string lcRevenda;
            string lcCampo = "";

            if (usuario != 0 && BuscaGrupo(usuario) != 0)
            {
                if (empresaRevenda == "ER")
                {
                    lcEmpresaRev = CNPUtils.SeparaCampos(campo, lnIndice, ',').Trim();
                    // The loop stops at the first entry that trims to empty, so in "1.2,,1.3" the
                    // entry after the blank one is never checked.
                    while (lcEmpresaRev != "")
                    {
                        lcEmpresa = CNPUtils.SeparaCampos(lcEmpresaRev, 1, '.').Trim();
                        lcRevenda = CNPUtils.SeparaCampos(lcEmpresaRev, 2, '.').Trim();

                        string sql = @"select MENU             
                            from GER_USUARIO_MENU 
                           where EMPRESA = :empresa
                             and REVENDA = :revenda
                             and USUARIO = :usuario
                             and MENU = :menu ";

                        string menuRetorno = DbContext.ExecuteScalar<string>(sql, new { empresa = lcEmpresa, revenda = lcRevenda, usuario, menu });

                        if (!string.IsNullOrEmpty(menuRetorno))
                        {
                            // Pairs are rebuilt as "emp.rev," with no space, while the "E" and "R"
                            // branches append ", "; the final separator is handled by
                            // FiltroVirgula.
                            lcCodigoEmpRev = lcCodigoEmpRev + lcEmpresa + "." + lcRevenda + ",";
                        }

                        lnIndice++;
                        lcEmpresaRev = CNPUtils.SeparaCampos(campo, lnIndice, ',').Trim();
                    }
                }
                else if (empresaRevenda == "E")
                {
                    lcEmpresaRev = CNPUtils.SeparaCampos(campo, lnIndice, ',').Trim();
                    while (lcEmpresaRev != "")
                    {
                        lcEmpresa = CNPUtils.SeparaCampos(lcEmpresaRev, 1, ',').Trim();

                        string sql = @"select MENU             
                            from GER_USUARIO_MENU 
                           where EMPRESA = :empresa
                             and USUARIO = :usuario
                             and MENU = :menu ";

                        string menuRetorno = DbContext.ExecuteScalar<string>(sql, new { empresa = lcEmpresa, usuario, menu });

                        if (!string.IsNullOrEmpty(menuRetorno))
                        {
                            lcCodigoEmpRev = lcCodigoEmpRev + lcEmpresa + ", ";
                        }

                        lnIndice++;
                        lcEmpresaRev = CNPUtils.SeparaCampos(campo, lnIndice, ',').Trim();
                    }
                }
                else if (empresaRevenda == "R")
                {
                    lcEmpresaRev = CNPUtils.SeparaCampos(campo, lnIndice, ',').Trim();
                    while (lcEmpresaRev != "")
                    {
                        lcRevenda = CNPUtils.SeparaCampos(lcEmpresaRev, 1, ',').Trim();

                        string sql = @"select MENU             
                            from GER_USUARIO_MENU 
                           where EMPRESA = :empresaUsuarioLogado
                             and REVENDA = :revenda
                             and USUARIO = :usuario
                             and MENU = :menu ";

                        string menuRetorno = DbContext.ExecuteScalar<string>(sql, new { empresaUsuarioLogado, revenda = lcRevenda, usuario, menu });

                        if (!string.IsNullOrEmpty(menuRetorno))
                        {
                            lcCodigoEmpRev = lcCodigoEmpRev + lcRevenda + ", ";
                        }

                        lnIndice++;
                        lcEmpresaRev = CNPUtils.SeparaCampos(campo, lnIndice, ',').Trim();
                    }
                }

                lcCampo = CNPUtils.FiltroVirgula(lcCodigoEmpRev);
                return lcCampo;
            }
            else
            {
                return campo;
            }
        }

        /// <summary>
        /// Builds and executes the empresa/revenda picker; unrestricted users see every revenda,
        /// others only those rows of GER_USUARIO_MENU for the origin menu. Its "." field separator
        /// and "," record separator match the "ER" format that VerificaEmpresaRevenda parses.
        /// </summary>
        public SelRegistro SelRegistroEmpresaRevendaUsuario(SelRegistroEmpresaRevendaMenuUsuarioRequest pFiltro, bool multiplaEscolha = false)
        {
            string lcCampo;
            if (pFiltro.Usuario == 0 || BuscaGrupo(pFiltro.Usuario) == 0)
            {
                lcCampo = @"select EMPRESA, REVENDA, NOME_FANTASIA from GER_REVENDA";
            }
            else
            {
                lcCampo = $@"select GR.EMPRESA, GR.REVENDA, GR.NOME_FANTASIA 
                 from GER_USUARIO_MENU GMU   
                 inner join GER_REVENDA GR on (GR.EMPRESA = GMU.EMPRESA and  GR.REVENDA = GMU.REVENDA ) 
                 where GMU.USUARIO = {pFiltro.Usuario}
                   and GMU.MENU    = {pFiltro.MenuOrigem}
                 order by GR.EMPRESA, GR.REVENDA";
            }

            SelRegistro objResp = new SelRegistro();
            objResp.fChaveTipoString = false;
            objResp.fFuncaoPermissao = 284;
            objResp.fCampoChave = "Emp.;Rev.";
            objResp.fCaption = "Selecão de Empresa/Revenda";
            objResp.fSeparadorCampo = ".";
            objResp.fSeparadorRegistro = ",";
            objResp.fCommandText = lcCampo;
            objResp.Colunas = new string[] { "Emp.", "Rev.", "Razão Social" };
            objResp.fIndice = 0;
            objResp.fMultiplaEscolha = multiplaEscolha;
            objResp.fSelecionados = pFiltro.Selecionados;
            SelRegistro selSelRegistro = objResp;
            // execute runs before return, so the caller receives the picker after the selection
            // step has run.
            selSelRegistro.execute();
            return selSelRegistro;
        }

        /// <summary>
        /// Returns 0 on every path, so validation is reported only through 412 exceptions. An empty
        /// chassi and brands of type "Q" or "T" are accepted without checks; other brands need
        /// exactly 17 characters and none of the listed symbols or spaces.
        /// </summary>
        public int ChassiValido(int empresa, int revenda, string chassi)
        {
            if (string.IsNullOrEmpty(chassi))
            {
                return 0;
            }

            var revendaModulo = new GerRevendaModulo(empresa, revenda);
            if (revendaModulo.TipoMarca != "Q" && revendaModulo.TipoMarca != "T")
            {
                if (chassi.Length != 17)
                {
                    throw new BeltaroException("Número do Chassi incorreto. O Chassi não possui 17 posições", null, 412);
                }

                foreach (var caractere in new List<char>() { '!', '@', '#', '$', '%', '"', '&', '¨', '*', '(', ')', '<', '>', ',', '.', ';', ':', ']', ' ', '}', '[', '{', '?', '/', '°', 'ª', '=', '§', '´', '`', '^', '~', '+', '-', '_', '|' })
                {
                    if (chassi.Contains(caractere))
                    {
                        throw new BeltaroException("Número do Chassi incorreto. Existem caracteres especiais ou espaços no chassi.", null, 412);
                    }
                }
                return 0;
            }
            return 0;
        }
    }
}
