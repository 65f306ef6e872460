using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using MelveLin.DTO.Interfaces.Faturamento.EFDReinf;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Faturamento.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Faturamento.Modulo.EFDReinf
{
    public class FatEFDReinfAssinarXml : BaseModulo, IFatEFDReinfAssinarXML
    {
        /// <summary>
        /// Static and shared across all calls and threads; set by PreparaCertificado and read
        /// afterwards only to build error messages, so concurrent requests can report another
        /// company's numbers.
        /// </summary>
        public static int Empresa { get; set; }
        public static int Revenda { get; set; }

        public FatEFDReinfXMLAssinadoResponse AssinarXML(FatEFDReinfAssinarXMLRequest request)
        {
            if (request == null)
                throw new BeltaroException("Não foram enviados parâmetros na requisição para assinatura do XML.");
            if (string.IsNullOrWhiteSpace(request.XML))
                throw new BeltaroException("XML não enviado ou inválido para assinatura do XML.");
            if (string.IsNullOrWhiteSpace(request.Cnpj))
                throw new BeltaroException(request.Cnpj + " não informado para assinatura do XML.");

            // Forces a full collection before every signing request.
            GC.Collect();
            // The certificate is resolved before the XML is parsed, so a missing certificate is
            // reported even when the XML is also malformed.
            var certificado = CarregaCertificado(PreparaCertificado(request.Cnpj), request);
            XmlDocument docAssinar = new XmlDocument();
            try
            {
                docAssinar.LoadXml(request.XML);
            }
            catch (Exception exx)
            {
                throw new BeltaroException("Erro Serialização/Deserialização do XML: " + exx.Message);
            }
            // The document is changed in place; the returned XML includes the appended Signature
            // element.
            AssinaXML(certificado, request.Tag, request.IdReferencia, request.TagAssinatura, ref docAssinar);
            return new FatEFDReinfXMLAssinadoResponse(docAssinar.OuterXml);
        }

        /// <summary>
        /// Busca o certificado e senha encontrada em BeltaroParametrosGerais e decripgrafa o mesmo
        /// </summary>
        /// <returns></returns>
        static DadosCertificado PreparaCertificado(string cnpj)
        {
            try
            {
                var mod = new GerRevendaModulo(cnpj, true);
                Empresa = mod.Empresa;
                Revenda = mod.Revenda;

                // A null result stops here with a message naming the tax ID; the check below is
                // therefore always true once reached.
                var cert = mod.ObterDadosCertificado(mod.Empresa, mod.Revenda) ??
                           throw new BeltaroException(
                               $"Não foi encontrado o certificado ou serial no cadastro de Empresas e Revendas para o CNPJ raiz [{cnpj}] da empresa revenda matriz.");

                // The path is trimmed and the password decrypted only when a password is stored; a
                // serial-only registration keeps its raw path.
                if (cert != null && !string.IsNullOrWhiteSpace(cert.PasswordCertificado))
                {
                    cert.PathCertificado = cert.PathCertificado.Trim();
                    cert.PasswordCertificado = BeltaroUtilsComponentes.DeCript(cert.PasswordCertificado.Trim());
                }

                if (!string.IsNullOrWhiteSpace(cert.NfeCertificado))
                {
                    cert.NfeCertificado = cert.NfeCertificado.Trim();
                }
                return cert;
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao procurar o certificado para o CNPJ [" + cnpj + "] : " + e.Message);
            }
        }

        /// <summary>
        /// Carrega o Certificado pelo Serial cadastrado
        /// </summary>
        /// <param name="model">Obtem o serial nfeCertificado" no cadastro de certificados</param>
        /// <param name="lerCertificadoMaquinaLocal">Parametro para ler o certificado um usuário/maquina local</param>
        /// <returns>Certificado de Assinatura</returns>
        /// <exception cref="BeltaroException"></exception>
        public static X509Certificate2 CarregaCertificadoPorSerial(DadosCertificado model, char lerCertificadoMaquinaLocal = 'n')
        {
            try
            {
                X509Certificate2 cert = null;

                X509Store store = null;
                if (lerCertificadoMaquinaLocal == 's')
                {
                    //Ler o certificado, se o serviço for de assinatura, no caso ele fica neste local no server do beltaro
                    store = new X509Store(
                        StoreName.My, StoreLocation.LocalMachine);
                }
                else
                {
                    // o certificado é instalado manualmente no usuario local, como assinador local ou se nao foi encontrado no LocalMachines, tenta em CurrenteUser, para uso nos testes.
                    store = new X509Store(
                        StoreName.My, StoreLocation.CurrentUser);
                }

                // OpenExistingOnly makes the open fail rather than create a missing store;
                // IncludeArchived also lists archived certificates.
                store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly | OpenFlags.IncludeArchived);

                foreach (var certificado in store.Certificates)
                {
                    // The store serial is trimmed and upper-cased but the registered serial is
                    // only upper-cased, so the registered value must already be trimmed, as
                    // PreparaCertificado does.
                    if (certificado.SerialNumber.Trim().ToUpper().Equals(model.NfeCertificado.ToUpper()))
                    {
                        cert = certificado;
                        break;
                    }
                }

                if (cert == null && lerCertificadoMaquinaLocal == 'n')
                    return null;

                if (cert == null && lerCertificadoMaquinaLocal == 's')
                    throw new Exception("O serial number [" + model.NfeCertificado.ToUpper() + "] não foi encontrado na cadeia certificadora do servidor onde se encontra o MelveLin. Favor, instalar o certificado no mesmo servidor onde se encontra o MelveLin e atualiazar o serial em Cadastros de Empresas e Revendas da matriz.");

                // Reached only when a certificate was found or returned by the 's' branch; the
                // early return and the throw above leave the store open.
                store.Close();

                return cert;
            }
            catch (Exception e)
            {
                throw new BeltaroException(e.Message);
            }
        }

        /// <summary>
        /// buscar certificado pelo path/local do arquivo
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroException"></exception>
        public static X509Certificate2 CarregaCertificado(DadosCertificado model, FatEFDReinfAssinarXMLRequest request)
        {
            if (string.IsNullOrWhiteSpace(model.PathCertificado) && string.IsNullOrWhiteSpace(model.PasswordCertificado) && string.IsNullOrWhiteSpace(model.NfeCertificado))
            {
                throw new BeltaroException($"Certificado/Senha ou Serial não foram encontrados no cadastro da [Empresa:{Empresa} Revenda:{Revenda}].");
            }

            // A registered path takes precedence: with both serial and path set, the stores are
            // never searched.
            if (!string.IsNullOrWhiteSpace(model.NfeCertificado) && string.IsNullOrWhiteSpace(model.PathCertificado))
            {
                var cert = CarregaCertificadoPorSerial(model, 'n');

                if (cert == null)
                {
                    // A miss in the machine store throws inside CarregaCertificadoPorSerial, so
                    // the file fallback below is reached only when the serial lookup returns a
                    // certificate or throws.
                    cert = CarregaCertificadoPorSerial(model, 's');
                }

                if (cert != null) return cert;
            }

            if (string.IsNullOrWhiteSpace(model.PathCertificado) || !File.Exists(model.PathCertificado))
            {
                throw new BeltaroException($"Certificado não informado em Cadastros de Empresas e Revendas [{Empresa}.{Revenda}] ou não existe o arquivo [{model.PathCertificado}] no diretório parametrizado.");
            }

            if (string.IsNullOrWhiteSpace(model.PasswordCertificado))
            {
                throw new BeltaroException($"Senha do certificado não informada em cadastros de Empresas e Revendas [{Empresa}.{Revenda}].");
            }

            try
            {
                X509Certificate2Collection collection = new X509Certificate2Collection();
                X509KeyStorageFlags x509KeyStorageFlag =
                    X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable;

                collection.Import(model.PathCertificado, model.PasswordCertificado, x509KeyStorageFlag);

                // Picks the end-entity certificate of the PFX chain: the first certificate whose
                // subject is not the issuer of any certificate in the file. Returns null if every
                // subject issues another one, including a lone self-signed certificate.
                foreach (X509Certificate2 objeto in collection)
                {
                    string emissor = objeto.Subject;

                    bool ehVencedor = true;

                    foreach (X509Certificate2 objeto2 in collection)
                    {
                        if (objeto2.Issuer.Equals(emissor))
                        {
                            ehVencedor = false;
                            break;
                        }
                    }

                    if (ehVencedor)
                    {
                        return objeto;
                    }
                }

                return null;
            }
            catch (Exception exx)
            {
                string mensagem = exx.Message;

                // Rewords the platform message so a wrong password reads as a certificate problem.
                if (mensagem.Contains("de rede"))
                {
                    mensagem = mensagem.Replace("de rede", "do certificado");
                }

                throw new BeltaroException(mensagem);
            }
        }

        /// <summary>
        /// Assina separadamente cada node encontrado com a tag informada
        /// </summary>
        /// <param name="certificado"></param>
        /// <param name="tagAssinar"></param>
        /// <param name="idRef"></param>
        /// <param name="doc"></param>
        public static void AssinaXML_N(X509Certificate2 certificado, string tagAssinar, string idRef, ref XmlDocument doc)
        {
            XmlNodeList nodeNfe = null;
            SignedXmlWithId signedXml;
            Reference reference;
            KeyInfo keyInfo;
            XmlElement xmlDigitalSignature;
            int i;

            nodeNfe = doc.GetElementsByTagName(tagAssinar, "*");

            for (i = 0; i < nodeNfe.Count; i++)
            {
                try
                {
                    // Create a SignedXml object.
                    signedXml = new SignedXmlWithId((XmlElement)nodeNfe[i]);

                    // Add the key to the SignedXml document.
                    signedXml.SigningKey = certificado.GetRSAPrivateKey();

                    // Without the namespace wildcard this finds only elements whose qualified name
                    // matches exactly, and always takes the first one, so the id fallback points
                    // at the first element, not element i.
                    XmlNodeList namelist = doc.GetElementsByTagName(tagAssinar);

                    if (namelist != null && namelist.Count > 0)
                    {
                        signedXml.ElementoId = (XmlElement)namelist[0];
                    }

                    // Create a reference to be signed.
                    reference = new Reference();


                    // Throws when element i lacks the idRef attribute; the catch below passes the
                    // error on to the caller.
                    reference.Uri = "#" + nodeNfe[i].Attributes[idRef].Value;
                    // Add an enveloped transformation to the reference.
                    reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                    // Add an c14n transformation to the reference.
                    reference.AddTransform(new XmlDsigC14NTransform());

                    signedXml.AddReference(reference);

                    // Include the public key of the certificate in the 

                    // signature.

                    keyInfo = new KeyInfo();

                    //Seta o certificado que será utilizado para assinar

                    keyInfo.AddClause(new KeyInfoX509Data(certificado));

                    signedXml.KeyInfo = keyInfo;

                    //Assina o documento

                    signedXml.ComputeSignature();

                    // Get the XML representation of the signature and save

                    // it to an XmlElement object.

                    xmlDigitalSignature = signedXml.GetXml();

                    // Adiciona o node assinado
                    doc.GetElementsByTagName(tagAssinar, "*")[i].ParentNode.AppendChild(xmlDigitalSignature);
                }
                catch (Exception)
                {
                    throw;

                }
            }
        }

        /// <summary>
        /// Assina o XML pela tag e pelo atributo de referência informados
        /// </summary>
        /// <param name="certificado"></param>
        /// <param name="tagAssinar"></param>
        /// <param name="idRef"></param>
        /// <param name="tagAssinatura"></param>
        /// <param name="doc"></param>
        public static void AssinaXML(X509Certificate2 certificado, string tagAssinar, string idRef, string tagAssinatura,
            ref XmlDocument doc)
        {
            try
            {
                XmlNodeList nodeNfe = null;
                SignedXmlWithId signedXml;
                Reference reference;
                KeyInfo keyInfo;
                XmlElement xmlDigitalSignature;
                int i = 0;


                if (tagAssinar != null && idRef != null && tagAssinatura == null)
                {
                    nodeNfe = doc.GetElementsByTagName(tagAssinar, "*");

                    // A single match, or a requested signature placement, continues with one
                    // signature.
                    if (nodeNfe.Count > 1)
                    {
                        AssinaXML_N(certificado, tagAssinar, idRef, ref doc);
                        return;
                    }
                }

                if (tagAssinar != null)
                {
                    nodeNfe = doc.GetElementsByTagName(tagAssinar, "*");

                    if (idRef != null)
                    {
                        // Without a matching attribute i stays 0, and the reference built below
                        // throws if element 0 lacks the attribute.
                        for (int j = 0; j < nodeNfe.Count; j++)
                        {
                            if ((nodeNfe[j].Attributes != null) && (nodeNfe[j].Attributes[idRef] != null))
                            {
                                i = j;
                                break;
                            }
                        }
                    }

                    // Create a SignedXml object.
                    signedXml = new SignedXmlWithId((XmlElement)nodeNfe[i]);
                }
                else
                {
                    signedXml = new SignedXmlWithId(doc);
                }

                // Add the key to the SignedXml document.
                signedXml.SigningKey = certificado.GetRSAPrivateKey();

                if (tagAssinar != null && idRef != null)
                {
                    XmlNodeList namelist = doc.GetElementsByTagName(tagAssinar);

                    if (namelist != null && namelist.Count > 0)
                    {
                        signedXml.ElementoId = (XmlElement)namelist[0];
                        // Overwrites the first assignment; the fallback always ends up as the
                        // selected element i.
                        signedXml.ElementoId = (XmlElement)nodeNfe[i];
                    }
                    // Create a reference to be signed.
                    reference = new Reference();
                    reference.Uri = "#" + nodeNfe[i].Attributes[idRef].Value;
                }
                else
                {
                    // Create a reference to be signed.
                    reference = new Reference();
                    // An empty URI references the whole containing document; the enveloped
                    // transform leaves the signature itself out of the digest.
                    reference.Uri = "";
                }

                // Add an enveloped transformation to the reference.
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                // Add an c14n transformation to the reference.
                reference.AddTransform(new XmlDsigC14NTransform()); //problema SEFAZ

                signedXml.AddReference(reference);

                // Include the public key of the certificate in the 

                // signature.

                keyInfo = new KeyInfo();

                //Seta o certificado que será utilizado para assinar

                keyInfo.AddClause(new KeyInfoX509Data(certificado));

                signedXml.KeyInfo = keyInfo;

                //Assina o documento

                signedXml.ComputeSignature();

                // Get the XML representation of the signature and save

                // it to an XmlElement object.

                xmlDigitalSignature = signedXml.GetXml();

                if (tagAssinar != null)
                {
                    if (tagAssinatura == null)
                    {
                        //Adiciona o node assinado
                        doc.GetElementsByTagName(tagAssinar, "*")[i].ParentNode.AppendChild(xmlDigitalSignature);
                    }
                    else
                    {
                        //Adiciona o node assinado apenas pela tag de assintura
                        doc.GetElementsByTagName(tagAssinatura, "*")[0].ParentNode.AppendChild(xmlDigitalSignature);
                    }

                }
                else
                {
                    // Adicionar o Node assinado
                    doc.DocumentElement.AppendChild(doc.ImportNode((XmlNode)xmlDigitalSignature, true));
                }
            }
            catch (Exception exx)
            {
                // Every failure, including a missing tag or id attribute, comes back as one error
                // carrying the inner message.
                throw new BeltaroException("Erro na assinatura do XML:\n\n " + exx.Message);
            }
        }

        /// <summary>
        /// substitui o metodo AssinaXML quando não achar a tag assinatura na nota
        /// </summary>
        /// <param name="certificado"></param>
        /// <param name="tagAssinar"></param>
        /// <param name="idRef"></param>
        /// <param name="tagAssinatura"></param>
        /// <param name="doc"></param>
        public static void AssinaXML2(X509Certificate2 certificado, string tagAssinar, string idRef, string tagAssinatura, ref XmlDocument doc)
        {
            XmlNodeList nodeNfe = null;
            SignedXmlWithId signedXml;
            Reference reference;
            KeyInfo keyInfo;
            XmlElement xmlDigitalSignature;
            int i = 0;


            if (tagAssinar != null && idRef != null && tagAssinatura == null)
            {
                nodeNfe = doc.GetElementsByTagName(tagAssinar, "*");

                if (nodeNfe.Count > 1)
                {
                    AssinaXML_N(certificado, tagAssinar, idRef, ref doc);
                    return;
                }
            }

            if (tagAssinar != null)
            {
                nodeNfe = doc.GetElementsByTagName(tagAssinar, "*");

                if (idRef != null)
                {
                    for (int j = 0; j < nodeNfe.Count; j++)
                    {
                        if ((nodeNfe[j].Attributes != null) && (nodeNfe[j].Attributes[idRef] != null))
                        {
                            i = j;
                            break;
                        }
                    }
                }

                // Create a SignedXml object.
                signedXml = new SignedXmlWithId((XmlElement)nodeNfe[i]);
            }
            else
            {
                signedXml = new SignedXmlWithId(doc);
            }

            // Add the key to the SignedXml document.
            signedXml.SigningKey = certificado.GetRSAPrivateKey();

            if (tagAssinar != null && idRef != null)
            {
                XmlNodeList namelist = doc.GetElementsByTagName(tagAssinar);

                if (namelist != null && namelist.Count > 0)
                {
                    signedXml.ElementoId = (XmlElement)namelist[0];
                    signedXml.ElementoId = (XmlElement)nodeNfe[i];
                }
                // Create a reference to be signed.
                reference = new Reference();
                reference.Uri = "#" + nodeNfe[i].Attributes[idRef].Value;
            }
            else
            {
                // Create a reference to be signed.
                reference = new Reference();
                reference.Uri = "";
            }

            // Add an enveloped transformation to the reference.
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            // Add an c14n transformation to the reference.
            reference.AddTransform(new XmlDsigC14NTransform()); //problema SEFAZ

            signedXml.AddReference(reference);

            // Include the public key of the certificate in the 

            // signature.

            keyInfo = new KeyInfo();

            //Seta o certificado que será utilizado para assinar

            keyInfo.AddClause(new KeyInfoX509Data(certificado));

            signedXml.KeyInfo = keyInfo;

            //Assina o documento

            signedXml.ComputeSignature();

            // Get the XML representation of the signature and save

            // it to an XmlElement object.

            xmlDigitalSignature = signedXml.GetXml();

            if (tagAssinar != null)
            {
                if (tagAssinatura == null)
                {
                    //Adiciona o node assinado
                    doc.GetElementsByTagName(tagAssinar, "*")[i].ParentNode.AppendChild(xmlDigitalSignature);
                }
                else
                {
                    //Adiciona o node assinado apenas pela tag de assintura
                    doc.GetElementsByTagName(tagAssinatura, "*")[0].ParentNode.AppendChild(xmlDigitalSignature);
                }

            }
            else
            {
                // Adicionar o Node assinado
                doc.DocumentElement.AppendChild(doc.ImportNode((XmlNode)xmlDigitalSignature, true));
            }
        }
    }
}
