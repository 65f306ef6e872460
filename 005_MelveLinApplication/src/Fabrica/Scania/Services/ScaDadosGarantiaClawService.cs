/*
 * Sends one warranty claim to the Claw web service and keeps an XML copy of it on disk.
 * SalvarDadosClaw loads the warranty record, the parameter record for its Empresa and Revenda, and
 * the Claw login of the current context user, then builds a one-record SaveClaimData request.
 * Before calling the service, it has GeraArquivoXml write a hand-built SOAP envelope into the
 * parameters' ClawDirGerados folder, after ValidaDiretorios creates both Claw folders. A result
 * code of "00" moves that file into ClawDirEnviados and returns a summary; any other code leaves
 * the file where it was written. ValidaDiretorios reads its folders from the field that
 * SalvarDadosClaw sets, so it depends on that call having loaded the parameters.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System;
using System.IO;
using System.Text;
using System.Xml;
using EduClawServiceReference;
using MelveLin.Utils;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Keeps per-call state in instance fields that each SalvarDadosClaw call overwrites, so two
    /// calls running at once on one instance share the same parameter, user and password objects.
    /// </summary>
    public class ScaDadosGarantiaClawService
    {
        /// <summary>
        /// Reused as the lookup key for the parameter record; SalvarDadosClaw overwrites its
        /// Empresa and Revenda on every call.
        /// </summary>
        readonly ScaParametroBaseModel scaParametroBaseModel = new ScaParametroBaseModel();
        readonly ScaParametroModulo scaParametroModulo = new ScaParametroModulo();
        readonly ScaDadosGarantiaClawModulo scaDadosGarantiaClawModulo = new ScaDadosGarantiaClawModulo();
        readonly ScaUsuarioClawModulo usuarioClawModulo = new ScaUsuarioClawModulo();

        readonly ScaUsuarioClawBaseModel usuarioClawBaseModel = new ScaUsuarioClawBaseModel();
        /// <summary>
        /// Carries the user into VerificaSenhaScaUsuarioClaw and then holds the value it returns,
        /// which is copied into scaParametroModel.ClawSenha.
        /// </summary>
        readonly ScaUsuarioClawVerificaSenhaModel senhaUsuarioClaw = new ScaUsuarioClawVerificaSenhaModel();

        /// <summary>
        /// Set by SalvarDadosClaw before the try block. ValidaDiretorios reads its folder paths
        /// from here, so calling it before a parameter record is loaded throws
        /// NullReferenceException.
        /// </summary>
        ScaParametroModel scaParametroModel { get; set; }
        ScaUsuarioClawObtemUsuarioModel usuarioClaw { get; set; }
        ScaIntegracaoClawService integracaoClawService = new ScaIntegracaoClawService();
        ScaArquivoService arquivoService = new ScaArquivoService();

        /// <summary>
        /// Returns a readable summary on success. Every failure inside the try block reaches the
        /// caller as a BeltaroException with status 412.
        /// </summary>
        public string SalvarDadosClaw(ScaDadosGarantiaClawRequest registro)
        {

            // Loads the warranty data for the selected record. A null result stops the call here
            // with a 412, before any parameter, user or file work is done.
            ScaDadosGarantiaClawResult dadosGarantiaClaw = scaDadosGarantiaClawModulo.ObterDadosGarantiaClaw(registro);

            if (dadosGarantiaClaw == null)
            {
                throw new BeltaroException("Não há dados de garantia para o registro selecionado", null, 412);
            }

            scaParametroBaseModel.Empresa = dadosGarantiaClaw.Empresa;
            scaParametroBaseModel.Revenda = dadosGarantiaClaw.Revenda;
            // The parameter record is chosen by the Empresa and Revenda of the warranty data, not
            // of the caller. It supplies the Claw folders and, after the assignments below, the
            // Claw credentials. If this lookup returns null, those assignments throw
            // NullReferenceException before the try block, so that case is not wrapped as a 412.
            scaParametroModel = scaParametroModulo.ObterRegistroScaParametro(scaParametroBaseModel);

            // The context user must be numeric. Convert.ToInt32 runs before the try block, so a
            // non-numeric value escapes as its own exception rather than as a 412
            // BeltaroException.
            usuarioClawBaseModel.Usuario = Convert.ToInt32(MelveLin.Utils.ContextRequest.ContextUser());
            // Looks up the Claw account linked to the numeric context user; its UsuarioClaw
            // becomes the user name for the service and for the XML file.
            usuarioClaw = usuarioClawModulo.ObterRegistroScaUsuarioClaw(usuarioClawBaseModel);

            senhaUsuarioClaw.Usuario = usuarioClaw.Usuario;
            // The returned value replaces SenhaAtual. It is decoded with
            // BeltaroUtilsComponentes.DeCript only just before the service call, and it stays as
            // returned everywhere else, including in scaParametroModel.
            senhaUsuarioClaw.SenhaAtual = usuarioClawModulo.VerificaSenhaScaUsuarioClaw(senhaUsuarioClaw);

            // Both credentials are copied into the loaded parameter record itself, so the XML
            // writer and the service client read them from one object.
            scaParametroModel.ClawUsuario = usuarioClaw.UsuarioClaw;
            scaParametroModel.ClawSenha = senhaUsuarioClaw.SenhaAtual;

            try {
                // cabeçalho
                claimRequestClaimRecClawValues clawValues = new claimRequestClaimRecClawValues()
                {
                    campType = null,
                    dmsRefNo = dadosGarantiaClaw.NroRr,
                    password = null,
                    startClaiming = null,
                    username = null,
                };
                // lista de códigos de operação de mão de obra
                claimRequestClaimRecCostL[] costL = new claimRequestClaimRecCostL[1];
                // Every cost list is a one-element array: one labour entry with all fields null,
                // one part entry from the record, and single placeholder entries for special
                // costs, hours and travel.
                costL[0] = new claimRequestClaimRecCostL()
                {
                    extRowId = null,
                    opCode = null,
                    qty = null,
                };
                // lista de peças solicitadas
                claimRequestClaimRecCostP[] costP = new claimRequestClaimRecCostP[1];
                // The single part entry carries the record's category, part number and quantity.
                // The quantity's decimal comma is swapped for a point, so under a culture that
                // prints 1,5 the service receives 1.5; a culture that already prints 1.5 is
                // unaffected.
                costP[0] = new claimRequestClaimRecCostP()
                {
                    assortmentCode = null,
                    extRowId = dadosGarantiaClaw.Categoria.ToString(),
                    partNo = dadosGarantiaClaw.ItemEstoquePub,
                    qty = dadosGarantiaClaw.QtdPeca.ToString().Replace(",", "."),
                };
                // The special-cost entry sends a descr object whose codeId is null, rather than a
                // null descr, together with an amount of zero.
                claimRequestClaimRecCostSDescr descr = new claimRequestClaimRecCostSDescr();
                descr.codeId = null;
                claimRequestClaimRecCostS[] costS = new claimRequestClaimRecCostS[1];
                costS[0] = new claimRequestClaimRecCostS()
                {
                    descr = descr,
                    description = null,
                    extRowId = null,
                    spCostAmt = 0,
                    typeSpecCode = null
                };
                // The hour entry sent to the service has a null codeId, no row id and zero hours.
                claimRequestClaimRecCostUDescr descrU = new claimRequestClaimRecCostUDescr();
                descrU.codeId = null;
                claimRequestClaimRecCostU[] costU = new claimRequestClaimRecCostU[1];
                costU[0] = new claimRequestClaimRecCostU()
                {
                    descr = descrU,
                    description = null,
                    extRowId = null,
                    noOfHours = 0
                };
                claimRequestClaimRecCostX01[] costX01 = new claimRequestClaimRecCostX01[1];
                costX01[0] = new claimRequestClaimRecCostX01()
                {
                    descr = null,
                    extRowId = null,
                    travelDist = 0,
                    travelTime = 0,
                };
                // Start and stop times put a space between date and time, not the T used for the
                // other dates written to the file. For example, a stop at 14:05:09 ends in
                // "14:05:09".
                claimRequestClaimRecTimeStamp[] timeStamp = new claimRequestClaimRecTimeStamp[1];
                timeStamp[0] = new claimRequestClaimRecTimeStamp()
                {
                    StartTime = dadosGarantiaClaw.DtaInicio.ToString("yyyy-MM-dd HH:mm:ss"),
                    stopTime = dadosGarantiaClaw.DtaEncerramento.ToString("yyyy-MM-dd HH:mm:ss")
                };


                // Builds the single claim record. bookDate, complainDate, mountDate, openDate and
                // custAmt each have a Specified flag set to false. Under the XmlSerializer
                // convention these proxy classes follow, the value is left out of the message
                // while its flag is false, so the DateTime.Now and record dates given there are
                // not sent. custNo and distrNo both carry NumeroDn.
                claimRequestClaimRec[] claim = new claimRequestClaimRec[1];
                claim[0] = new claimRequestClaimRec()
                {
                    bookDate = DateTime.Now,
                    bookDateSpecified = false,
                    campNo = null,
                    chassiNo = dadosGarantiaClaw.Chassi,
                    claimType = dadosGarantiaClaw.NroSolicitacao.ToString(),
                    clawValues = clawValues,
                    complMgCode = null,
                    complainDate = dadosGarantiaClaw.DtaInclusao,
                    complainDateSpecified = false,
                    contractWorkshop = null,
                    costL = costL,
                    costP = costP,
                    costS = costS,
                    costU = costU,
                    costX01 = costX01,
                    custAmt = 0,
                    custAmtSpecified = false,
                    custNo = dadosGarantiaClaw.NumeroDn,
                    custText = null,
                    damagePartNo = null,
                    delCode = null,
                    demFactorL = "100",
                    demFactorP = "100",
                    demFactorS = "100",
                    demFactorU = "100",
                    demType = null,
                    distrNationCode = "0",
                    distrNo = dadosGarantiaClaw.NumeroDn,
                    elapsedTime = null,
                    epsName = null,
                    failRepNo = null,
                    failureCode = null,
                    fieldTestNo = null,
                    forVehicle = null,
                    localClaimCode = null,
                    locationCode = null,
                    maingroup = null,
                    maintCode = null,
                    manufCode = null,
                    mechanic = dadosGarantiaClaw.NomeMecanico,
                    mileage = dadosGarantiaClaw.Km.ToString(),
                    mountDate = dadosGarantiaClaw.DtaInclusao,
                    mountDateSpecified = false,
                    mountMileage = null,
                    nationCode = "0",
                    openDate = dadosGarantiaClaw.DtaEmissao,
                    openDateSpecified = false,
                    priceList = null,
                    prodType = "1",
                    receptionist = dadosGarantiaClaw.NomeVendedor,
                    refClaimNo = null,
                    refNo = null,
                    refText = null,
                    repDate = dadosGarantiaClaw.DtaInclusao,
                    repairCode = null,
                    sourceCode = null,
                    subgroup = null,
                    symptomCode = null,
                    timeStamp = timeStamp,
                    timeStampCode = null,
                    userConf = null,
                    verCode = null,
                    workOrdNo = dadosGarantiaClaw.NroOs.ToString(),
                    workshopText = null,

                };
                // interfaceVersion is fixed at "5.0", which matches the Service5_0Client used
                // below and the value written into the XML file.
                claimRequest claimRequest = new claimRequest()
                {
                    claimRec = claim,
                    interfaceVersion = "5.0"
                };
                SaveClaimDataRequest saveClaimData = new SaveClaimDataRequest()
                {
                    claim = claimRequest
                };

                //daqui para baixo vai mover os arquivos para as pastas corretas
                var enviados = scaParametroModel.ClawDirGerados;
                // gerados holds ClawDirEnviados, the destination of the later move. GeraArquivoXml
                // itself writes into ClawDirGerados.
                var gerados = scaParametroModel.ClawDirEnviados;

                // The timestamp leaves out the colons that Windows does not allow in file names,
                // so a call at 14:30:05 gives a name ending in "T143005.xml". Two calls in the
                // same second get the same name, and the second write replaces the first file.
                var nomeArquivo = $"claw_envio_{DateTime.Now.ToString("yyyy-MM-ddTHHmmss")}.xml";
                // The copy is written before the service call, so it stays in ClawDirGerados for
                // checking whenever the call throws or returns another code. GeraArquivoXml builds
                // it element by element from dadosGarantiaClaw, not from saveClaimData. Edits to
                // the request objects above therefore do not reach the file, and the file carries
                // values the request leaves null or zero, such as the costU code, category and
                // hours and a jobNo element.
                var EnvioLocal = GeraArquivoXml(nomeArquivo, dadosGarantiaClaw, scaParametroModel);
                var dirFinal = Path.Combine(gerados, nomeArquivo);

                // The parameterless constructor takes its endpoint from the client's default
                // configuration; a new client is created on every call.
                var service = new Service5_0Client();

                var username = service.ClientCredentials.UserName;
                username.UserName = scaParametroModel.ClawUsuario;
                // The service authenticates by user name and password through the client
                // credentials. The stored Claw password is decoded only here, and the decoded
                // value is not written back to the model or to the file.
                username.Password = BeltaroUtilsComponentes.DeCript(scaParametroModel.ClawSenha);
                // A fault or transport failure thrown here reaches the catch below and becomes a
                // 412 that carries only its message.
                var response = service.SaveClaimData(saveClaimData);

                // Only the first record of the result is checked, which matches the single record
                // sent, and "00" is the only code treated as success. The error text points at
                // EnvioLocal because the file has not been moved yet.
                if (response.SaveClaimDataResult.claimRec[0].resultCode != "00")
                    throw new BeltaroException($@"Ocorreu um erro ao enviar os dados do Serviço de Garantia Claw:
                                  Código: {response.SaveClaimDataResult.claimRec[0].resultCode}
                                  Descrição: {response.SaveClaimDataResult.claimRec[0].description}
                                  Arquivo XML gerado para conferência em: {EnvioLocal} ", null, 412);

                // The move happens only after a "00" result. If the move fails, the catch turns
                // that into a 412 even though the service already returned "00".
                arquivoService.MoverArquivo(EnvioLocal, dirFinal);

                // The summary reports dirFinal, the file's location in ClawDirEnviados after the
                // move.
                return $@"Dados do Serviço de Garantia CLAW enviados.                                  
                              Código: {response.SaveClaimDataResult.claimRec[0].resultCode}
                              Descrição: {response.SaveClaimDataResult.claimRec[0].description}
                              Arquivo XML gerado para conferência em: {dirFinal} ";

            }
            catch (Exception ex)
            {
                // Every exception is rewrapped here with only its message and a null inner
                // exception. This includes the BeltaroException raised for a non-"00" code and the
                // one from GeraArquivoXml, so the caller sees the same text with status 412.
                throw new BeltaroException($"{ex.Message}", null, 412);
            }
        }

        /// <summary>
        /// Writes a SOAP 1.1 envelope for one claim into ClawDirGerados and returns the file's full
        /// path. Prefixed names and xmlns declarations are written as literal text, so each
        /// element's place in the tree depends only on the order of the WriteStartElement and
        /// WriteEndElement calls below. Any failure becomes a 412 whose message ends with the
        /// underlying error text.
        /// </summary>
        public string GeraArquivoXml(string nomeArquivo, ScaDadosGarantiaClawResult dadosGarantiaClaw, ScaParametroModel scaParametroModel)
        {
            // The path comes from the parameter passed in, while ValidaDiretorios creates the
            // folders named in the scaParametroModel field. SalvarDadosClaw passes that same
            // object, so the two agree on that path.
            string dirFinal = Path.Combine(scaParametroModel.ClawDirGerados, nomeArquivo);

            try
            {
                // Creates both Claw folders if they are missing, so opening the writer does not
                // fail because a folder does not exist yet.
                ValidaDiretorios();

                // Opening the writer creates the file and replaces any file of the same name. The
                // UTF-8 encoding is also named in the XML declaration that WriteStartDocument
                // emits.
                XmlTextWriter writer = new XmlTextWriter(dirFinal, Encoding.UTF8);
                // With namespace support off, names such as "s:Envelope" and attributes such as
                // "xmlns:s" pass through as plain text instead of being checked against declared
                // namespaces.
                writer.Namespaces = false;

                // The s, u, o, a and i prefixes declared below bind to these URIs. The Claw API
                // URI qualifies every claim field, and tempuri is the default namespace of the
                // SaveClaimData wrapper.
                string urlSoap = "http://schemas.xmlsoap.org/soap/envelope/";
                string urlu = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
                string urlClaw = "http://www.claw.scania.com/clawapi";
                string mustUnderstand = "1";
                string urlo = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
                string tempuri = "http://tempuri.org/";
                string inerSchema = "http://www.w3.org/2001/XMLSchema-instance";

                string userName = scaParametroModel.ClawUsuario;

                //inicia o XML
                writer.WriteStartDocument();
                // Indentation is set after the declaration and applies to everything written from
                // the envelope on.
                writer.Formatting = Formatting.Indented;
                //envelope
                writer.WriteStartElement("s:Envelope");
                writer.WriteAttributeString("xmlns:s", urlSoap);
                writer.WriteAttributeString("xmlns:u", urlu);

                #region Header
                // The header holds a WS-Security UsernameToken with the Claw user name.
                // mustUnderstand="1" requires the receiver to process the Security header or
                // reject the message.
                writer.WriteStartElement("s:Header");
                writer.WriteStartElement("o:Security");
                writer.WriteAttributeString("s:mustUnderstand", mustUnderstand);
                writer.WriteAttributeString("xmlns:o", urlo);
                writer.WriteStartElement("o:UsernameToken");
                {
                    writer.WriteElementString("o:Username", userName);
                    // The Password element carries only its Type attribute, which names the
                    // plain-text password profile, and no text, so the saved file holds no
                    // password.
                    writer.WriteStartElement("o:Password");
                    writer.WriteAttributeString("Type", null, "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText");
                    writer.WriteEndElement();
                }
                // These three calls close UsernameToken, Security and Header, in that order.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                #endregion

                #region Body
                writer.WriteStartElement("s:Body");

                // SaveClaimData and the unprefixed claim element fall in the tempuri default
                // namespace, while the a:-prefixed fields use the Claw API namespace declared on
                // claim.
                writer.WriteStartElement("SaveClaimData");
                writer.WriteAttributeString("xmlns", tempuri);

                writer.WriteStartElement("claim");
                writer.WriteAttributeString("xmlns:a", urlClaw);
                writer.WriteAttributeString("xmlns:i", inerSchema);

                writer.WriteStartElement("a:claimRec");
                writer.WriteStartElement("a:claimRequestClaimRec");

                // An empty element marked i:nil="true" is the XML Schema instance way of writing a
                // null value; the same three-call pattern repeats for every null field below.
                writer.WriteStartElement("a:assortmentCode");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                // Dates in the file use the shape yyyy-MM-ddTHH:mm:ss with no time zone. bookDate
                // takes the local time at the moment of writing, not the value set on the request
                // object.
                writer.WriteElementString("a:bookDate", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"));
                writer.WriteElementString("a:bookDateSpecified", "false");

                writer.WriteStartElement("a:campNo");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteElementString("a:chassiNo", dadosGarantiaClaw.Chassi);

                writer.WriteElementString("a:claimType", dadosGarantiaClaw.NroSolicitacao.ToString());

                #region ClawValues
                // Mirrors the clawValues object of the request, where only dmsRefNo carries a
                // value.
                writer.WriteStartElement("a:clawValues");
                {
                    writer.WriteStartElement("a:campType");
                    writer.WriteAttributeString("i:nil", null, "true");
                    writer.WriteEndElement();

                    writer.WriteElementString("a:dmsRefNo", dadosGarantiaClaw.NroRr);

                    writer.WriteStartElement("a:password");
                    writer.WriteAttributeString("i:nil", null, "true");
                    writer.WriteEndElement();

                    writer.WriteStartElement("a:startClaiming");
                    writer.WriteAttributeString("i:nil", null, "true");
                    writer.WriteEndElement();

                    writer.WriteStartElement("a:username");
                    writer.WriteAttributeString("i:nil", null, "true");
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                #endregion

                writer.WriteStartElement("a:complMgCode");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteElementString("a:complainDate", dadosGarantiaClaw.DtaInclusao.ToString("yyyy-MM-ddTHH:mm:ss"));
                writer.WriteElementString("a:complainDateSpecified", "false");

                writer.WriteStartElement("a:contractWorkshop");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();


                #region CostL - Lista de categorias de operação da mão de obra
                // Each cost list holds one child entry, like the one-element arrays of the
                // request; all three labour fields are nil.
                writer.WriteStartElement("a:costL");
                {
                    writer.WriteStartElement("a:claimRequestClaimRecCostL");
                    {
                        writer.WriteStartElement("a:extRowId");
                        writer.WriteAttributeString("i:nil", null, "true");
                        writer.WriteEndElement();

                        writer.WriteStartElement("a:opCode");
                        writer.WriteAttributeString("i:nil", null, "true");
                        writer.WriteEndElement();

                        writer.WriteStartElement("a:qty");
                        writer.WriteAttributeString("i:nil", null, "true");
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                #endregion

                #region CostP - Lista de peças inseridas na RR
                // The part entry uses the same category, part number and comma-to-point quantity
                // as the request's costP.
                writer.WriteStartElement("a:costP");
                {
                    writer.WriteStartElement("a:claimRequestClaimRecCostP");
                    {
                        writer.WriteStartElement("a:assortmentCode");
                        writer.WriteAttributeString("i:nil", null, "true");
                        writer.WriteEndElement();

                        writer.WriteElementString("a:extRowId", dadosGarantiaClaw.Categoria.ToString());

                        writer.WriteElementString("a:partNo", dadosGarantiaClaw.ItemEstoquePub.ToString());

                        writer.WriteElementString("a:qty", dadosGarantiaClaw.QtdPeca.ToString().Replace(",", "."));
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                #endregion

                #region CostS - Special Costs
                // All fields of the special-cost entry are nil, including spCostAmt, which the
                // request sends as 0.
                writer.WriteStartElement("a:costS");
                {
                    writer.WriteStartElement("a:claimRequestClaimRecCostS");
                    {
                        writer.WriteStartElement("a:descr");
                        {
                            writer.WriteStartElement("a:codeId");
                            writer.WriteAttributeString("i:nil", null, "true");
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();

                        writer.WriteStartElement("a:description");
                        writer.WriteAttributeString("i:nil", null, "true");
                        writer.WriteEndElement();

                        writer.WriteStartElement("a:extRowId");
                        writer.WriteAttributeString("i:nil", null, "true");
                        writer.WriteEndElement();

                        writer.WriteStartElement("a:spCostAmt");
                        writer.WriteAttributeString("i:nil", null, "true");
                        writer.WriteEndElement();

                        writer.WriteStartElement("a:typeSpecCode");
                        writer.WriteAttributeString("i:nil", null, "true");
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                #endregion

                #region CostU - Lista de horaário e categoria de serviço
                // Unlike the other cost entries, this one is filled from the record: MaoDeObra as
                // the code, CategoriaServico as the row id and QtdServico as the hours, with the
                // decimal comma turned into a point, so 2,5 becomes 2.5.
                writer.WriteStartElement("a:costU");
                {
                    writer.WriteStartElement("a:claimRequestClaimRecCostU");
                    {
                        writer.WriteStartElement("a:descr");
                        {
                            writer.WriteElementString("a:codeId", dadosGarantiaClaw.MaoDeObra);
                        }
                        writer.WriteEndElement();

                        writer.WriteStartElement("a:description");
                        writer.WriteAttributeString("i:nil", null, "true");
                        writer.WriteEndElement();

                        writer.WriteElementString("a:extRowId", dadosGarantiaClaw.CategoriaServico.ToString());

                        writer.WriteElementString("a:noOfHours", dadosGarantiaClaw.QtdServico.ToString().Replace(",", "."));
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                #endregion

                #region CostX01 - Viagem, abonos e deslocamento
                writer.WriteStartElement("a:costX01");
                {
                    writer.WriteStartElement("a:claimRequestClaimRecCostX01");
                    {
                        writer.WriteStartElement("a:descr");
                        writer.WriteAttributeString("i:nil", null, "true");
                        writer.WriteEndElement();

                        writer.WriteStartElement("a:extRowId");
                        writer.WriteAttributeString("i:nil", null, "true");
                        writer.WriteEndElement();

                        writer.WriteStartElement("a:travelDist");
                        writer.WriteAttributeString("i:nil", null, "true");
                        writer.WriteEndElement();

                        writer.WriteStartElement("a:travelTime");
                        writer.WriteAttributeString("i:nil", null, "true");
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                #endregion

                // custAmt is written as 0 with custAmtSpecified false. custNo and distrNo below
                // both carry NumeroDn, as in the request.
                writer.WriteElementString("a:custAmt", "0");

                writer.WriteElementString("a:custAmtSpecified", "false");

                writer.WriteElementString("a:custNo", dadosGarantiaClaw.NumeroDn.ToString());

                writer.WriteStartElement("a:custText");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:damagePartNo");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:delCode");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();


                // The four demFactor values are fixed at "100", the same strings the request
                // sends.
                writer.WriteElementString("a:demFactorL", "100");
                writer.WriteElementString("a:demFactorP", "100");
                writer.WriteElementString("a:demFactorS", "100");
                writer.WriteElementString("a:demFactorU", "100");

                writer.WriteStartElement("a:demType");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();


                writer.WriteElementString("a:distrNationCode", "0");

                writer.WriteElementString("a:distrNo", dadosGarantiaClaw.NumeroDn.ToString());

                writer.WriteStartElement("a:elapsedTime");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:epsName");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:failRepNo");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:failureCode");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:fieldTestNo");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:forVehicle");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                // jobNo is written only to the file; the request object sets no jobNo.
                writer.WriteElementString("a:jobNo", "1");

                writer.WriteStartElement("a:localClaimCode");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:locationCode");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:maingroup");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:maintCode");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:manufCode");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteElementString("a:mechanic", dadosGarantiaClaw.NomeMecanico);

                // Km is written with its plain ToString and without the comma replacement applied
                // to the quantities.
                writer.WriteElementString("a:mileage", dadosGarantiaClaw.Km.ToString());

                // complainDate, mountDate and repDate all take DtaInclusao, as in the request.
                writer.WriteElementString("a:mountDate", dadosGarantiaClaw.DtaInclusao.ToString("yyyy-MM-ddTHH:mm:ss"));
                writer.WriteElementString("a:mountDateSpecified", "false");

                writer.WriteStartElement("a:mountMileage");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteElementString("a:nationCode", "0");

                writer.WriteElementString("a:openDate", dadosGarantiaClaw.DtaEmissao.ToString("yyyy-MM-ddTHH:mm:ss"));
                writer.WriteElementString("a:openDateSpecified", "false");

                writer.WriteStartElement("a:priceList");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteElementString("a:prodType", "1");

                writer.WriteElementString("a:receptionist", dadosGarantiaClaw.NomeVendedor);

                writer.WriteStartElement("a:refClaimNo");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:refNo");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:refText");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteElementString("a:repDate", dadosGarantiaClaw.DtaInclusao.ToString("yyyy-MM-ddTHH:mm:ss"));

                writer.WriteStartElement("a:repairCode");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:sourceCode");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:subgroup");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:symptomCode");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                // The start and stop times keep the space-separated format used in the request,
                // not the T format of the other dates in this file.
                writer.WriteStartElement("a:timeStamp");
                {
                    writer.WriteStartElement("a:claimRequestClaimRecTimeStamp");
                    {
                        writer.WriteElementString("a:StartTime", dadosGarantiaClaw.DtaInicio.ToString("yyyy-MM-dd HH:mm:ss"));
                        writer.WriteElementString("a:stopTime", dadosGarantiaClaw.DtaEncerramento.ToString("yyyy-MM-dd HH:mm:ss"));
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                writer.WriteStartElement("a:timeStampCode");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:userConf");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteStartElement("a:verCode");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                writer.WriteElementString("a:workOrdNo", dadosGarantiaClaw.NroOs.ToString());

                writer.WriteStartElement("a:workshopText");
                writer.WriteAttributeString("i:nil", null, "true");
                writer.WriteEndElement();

                // Closes claimRequestClaimRec and then claimRec, so that interfaceVersion lands
                // directly inside claim.
                writer.WriteEndElement();
                writer.WriteEndElement();

                writer.WriteElementString("a:interfaceVersion", "5.0");

                // Closes claim, SaveClaimData, Body and Envelope, in that order. A
                // WriteStartElement added or removed above without its matching end shifts every
                // later element.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                #endregion

                // Close flushes the buffered output and releases the file, which must happen
                // before SalvarDadosClaw moves it.
                writer.Close();

                return dirFinal;
            }
            catch (Exception ex)
            {
                // Wraps any failure, such as a folder that cannot be created or a file that cannot
                // be opened, in a 412. SalvarDadosClaw's catch then passes this text on unchanged.
                throw new BeltaroException("Ocorreu um erro ao gerar o arquivo XML para envio ao Serviço de Garantia: " + ex.Message, null, 412);
            }
        }

        /// <summary>
        /// Creates ClawDirGerados and ClawDirEnviados when missing; Directory.CreateDirectory also
        /// creates any missing parent folders. It reads the scaParametroModel field, so it needs a
        /// loaded parameter record, and a null or empty path makes CreateDirectory throw.
        /// </summary>
        public void ValidaDiretorios()
        {
            if (!Directory.Exists(scaParametroModel.ClawDirGerados))
            {
                Directory.CreateDirectory(scaParametroModel.ClawDirGerados);
            }

            if (!Directory.Exists(scaParametroModel.ClawDirEnviados))
            {
                Directory.CreateDirectory(scaParametroModel.ClawDirEnviados);
            }
        }
    }
}
