/*
 * Exports pending campaign rows for a chassis to a SOAP XML file on disk, then asks a SOAP web
 * service for that chassis's campaign details and returns them as one merged list.
 * ConsultaClawCampanhas stores the filter in fields and loads integration parameters through
 * CarregaParCampanhasClaw. It writes the envelope header, one campCampRec element per pending row
 * and the closing tags, then calls AtualizaEnvia. AtualizaEnvia sends GetCampaignDetails and
 * merges the header, service and part rows by position. State passes between methods through
 * fields, so CarregaParCampanhasClaw must run before ObterUrl and AtualizaEnvia, and
 * ParametrosClawXML must run before the header is written. Every error raised here is a
 * BeltaroException or precondition failure with code 412.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Xml;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;

namespace MelveLin.Application.Fabrica.Scania.Services
{
	public class ScaClawCampanhasService : BaseModulo
	{
		/// <summary>
		/// Key (Empresa, Revenda) built by CarregaParCampanhasClaw; ObterUrl reuses it to reload
		/// the parameters, so it is null until that method has run.
		/// </summary>
		private ScaParametroBaseModel scaParametroBaseModel;
        private readonly ScaParametroService scaParametroModulo;
		private ScaParametroModel scaParametroModel;
        private List<ScaClawCampanhasAtuRequest> scaClawCampanhasAtuRequest;
		private string clawDirArquivosEnviar;
		/// <summary>
		/// Filled by ObterUrl from the parameter record; only 'P' and 'H' lead to an endpoint.
		/// </summary>
		public char clawAmbienteAtivo;
		private string clawUsuario;
		private string clawSenha;
		private int clawEmpresa;
		private int clawRevenda;
		private string clawChassi;
		private int clawCampanha;
		/// <summary>
		/// Stays 0 until the first exported row triggers the file header; ParametrosClawXML sets it
		/// to 1, and nothing in this class sets it back.
		/// </summary>
		private int inicio;
		private string nomeArquivo;
		private string caminho;
		/// <summary>
		/// Counts the rows written to the current file; ConsultaClawCampanhas closes and sends only
		/// when it is above zero.
		/// </summary>
		public int idTransacion;

        /// <summary>
        /// These three lists are instance fields and nothing here clears them, so a second call on
        /// the same instance adds to what the first left.
        /// </summary>
        private List<ScaClawCampanhasResult> listaClawCampanhasResult = new List<ScaClawCampanhasResult>();
        private List<ScaClawCampanhasResult> listaClawCampanhasResultPecas = new List<ScaClawCampanhasResult>();
        private List<ScaClawCampanhasResult> listaClawCampanhasResultServicos = new List<ScaClawCampanhasResult>();
        /// <summary>
        /// Fixed when the instance is created, so the file name keeps that day even if the instance
        /// is used later.
        /// </summary>
        private readonly string data_Hoje = DateTime.Now.ToString("yyyyMMdd");
        private readonly ScaClawCampanhasModulo bdModulo;

        public ScaClawCampanhasService()
		{
			this.bdModulo = new ScaClawCampanhasModulo();
			this.scaParametroModulo = new ScaParametroService();
        }


        public List<ScaClawCampanhasResult> ConsultaClawCampanhas(ScaClawCampanhasRequest filtro)
		{
			this.clawEmpresa = filtro.Empresa;
			this.clawRevenda = filtro.Revenda;
			this.clawChassi = filtro.Chassi;
			this.clawCampanha = filtro.Campanha;

			// Loads the parameters, user, decrypted password and output directory into fields; a
			// missing or unusable directory raises 412 inside this call.
			if (!CarregaParCampanhasClaw(this.clawEmpresa, this.clawRevenda))
			{
				throw new BeltaroException("CLAW Utiliza Integracao desabilitado (ClawUtilizaIntegracao -> 'N'). ", null, 412, "", null);
			}

			XmlTextWriter writer = null;

			// The same query runs again in AtualizaEnvia; this result drives only the file export.
			this.scaClawCampanhasAtuRequest = this.bdModulo.ObterRestanteClawRequest(clawEmpresa, clawRevenda, clawChassi);

			try
			{
				foreach (ScaClawCampanhasAtuRequest campanha in scaClawCampanhasAtuRequest)
				{
					// The first row opens the file and writes the envelope down to claw:campRec;
					// later rows append to that same writer.
					if (this.inicio == 0)
					{
						ParametrosClawXML();

						writer = MontaCabecalhoCampanhaClaw(caminho);
					}

					idTransacion++;

					MontaBodyCampanhaClaw(writer, campanha);
				}
			}
			catch (Exception ex)
			{
				// Any failure while writing rows is rewrapped with code 412, and the writer is
				// left unclosed.
				throw new BeltaroException("Ocorreu um erro ao executar a exportacao CLAW: " + ex.Message, null, 412, "", null);
			}

			// If there are no rows, the writer was never created and idTransacion stays 0, so the
			// method throws instead of calling the service.
			if (idTransacion > 0 && writer != null)
			{
				// These four calls close claw:campRec, tem:campagin, tem:GetCampaignDetails and
				// SOAP-ENV:Body, the elements the header method left open. Close then ends the
				// writer and its file.
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.Close();
			}
			else
			{
				throw new BeltaroException("Nenhum registro encontrado", null, 412, "", null);
			}

            // The method's result comes from the web service, not from the file just written.
            return AtualizaEnvia();
		}



        public List<ScaClawCampanhasResult> AtualizaEnvia()
        {
            scaClawCampanhasAtuRequest = bdModulo.ObterRestanteClawRequest(clawEmpresa, clawRevenda, clawChassi);

            // A single record is reused for every row, so after the loop it holds the last row's
            // values. If there are no rows, its fields stay at their defaults.
            EduClawServiceReference.campCampRec campcamprec = new EduClawServiceReference.campCampRec();

            foreach (ScaClawCampanhasAtuRequest campanha in scaClawCampanhasAtuRequest)
            {
                campcamprec.custNo = campanha.CustNo;
                campcamprec.chassiNo = clawChassi;
				campcamprec.nationCode = campanha.NationCode;
				campcamprec.prodType = campanha.ProdType.ToString();
                campcamprec.repDate = DateTime.Now;
                campcamprec.campNo = clawCampanha.ToString();
                campcamprec.distrNationCode = campanha.DistrNationCode;
                campcamprec.distrNo = campanha.DistrNo;
                campcamprec.distrCampCode = "";
                campcamprec.SpCostLimitCurrency = "";
            }

            // The request always carries exactly one campCampRec, at interface version "5.0".
            EduClawServiceReference.GetCampaignDetailsRequest request = new EduClawServiceReference.GetCampaignDetailsRequest { campagin = new EduClawServiceReference.camp { interfaceVersion = "5.0" } };
            request.campagin.campRec = new EduClawServiceReference.campCampRec[1];
            request.campagin.campRec[0] = campcamprec;

            // ObterUrl sits outside the try, so its own 412 for an unknown environment passes
            // through without the "Erro ao Buscar" prefix.
            string url = ObterUrl();
            try
            {
                // The client targets the URL chosen by ObterUrl and sends the user name and
                // decrypted password loaded by CarregaParCampanhasClaw.
                EduClawServiceReference.Service5_0Client client = new EduClawServiceReference.Service5_0Client(url);
                client.ClientCredentials.UserName.UserName = clawUsuario;
                client.ClientCredentials.UserName.Password = clawSenha;

                EduClawServiceReference.GetCampaignDetailsResponse response = client.GetCampaignDetails(request);

                // Adds one header row per returned campRRec entry, and each row is filled from
                // campRRec[0].
                for (int i = 0; i <= response.GetCampaignDetailsResult.campRRec.Length - 1; i++)
                {
                    listaClawCampanhasResult.Add(
                        new ScaClawCampanhasResult()
                        {
                            ChassiNo = response.GetCampaignDetailsResult.campRRec[0].chassiNo == null
                           ? response.GetCampaignDetailsResult.campRRec[0].chassiNo : response.GetCampaignDetailsResult.campRRec[0].chassiNo,
                            DescrCod = response.GetCampaignDetailsResult.campRRec[0].campNo == null
                           ? response.GetCampaignDetailsResult.campRRec[0].campNo : response.GetCampaignDetailsResult.campRRec[0].campNo,
                            Description = response.GetCampaignDetailsResult.campRRec[0].descrCode.description.ToString() == null
                           ? response.GetCampaignDetailsResult.campRRec[0].descrCode.description.ToString() : response.GetCampaignDetailsResult.campRRec[0].descrCode.description.ToString(),
                            RepDate = response.GetCampaignDetailsResult.campRRec[0].repDate == null
                           ? response.GetCampaignDetailsResult.campRRec[0].repDate : response.GetCampaignDetailsResult.campRRec[0].repDate,
                            CampType = response.GetCampaignDetailsResult.campRRec[0].campType == null
                           ? response.GetCampaignDetailsResult.campRRec[0].campType : response.GetCampaignDetailsResult.campRRec[0].campType
                        }
                        );
                }

                // Service rows come from campRRec[0].campOp and carry the operation code, quantity
                // and time.
                for (int i = 0; i <= response.GetCampaignDetailsResult.campRRec[0].campOp.Length - 1; i++)
                {
                    listaClawCampanhasResultServicos.Add(
                        new ScaClawCampanhasResult()
                        {
                            ChassiNo = response.GetCampaignDetailsResult.campRRec[0].chassiNo == null
                           ? response.GetCampaignDetailsResult.campRRec[0].chassiNo : response.GetCampaignDetailsResult.campRRec[0].chassiNo,
                            DescrCod = response.GetCampaignDetailsResult.campRRec[0].campNo == null
                           ? response.GetCampaignDetailsResult.campRRec[0].campNo : response.GetCampaignDetailsResult.campRRec[0].campNo,
                            Description = response.GetCampaignDetailsResult.campRRec[0].descrCode.description.ToString() == null
                           ? response.GetCampaignDetailsResult.campRRec[0].descrCode.description.ToString() : response.GetCampaignDetailsResult.campRRec[0].descrCode.description.ToString(),
                            RepDate = response.GetCampaignDetailsResult.campRRec[0].repDate == null
                           ? response.GetCampaignDetailsResult.campRRec[0].repDate : response.GetCampaignDetailsResult.campRRec[0].repDate,
                            CampType = response.GetCampaignDetailsResult.campRRec[0].campType == null
                           ? response.GetCampaignDetailsResult.campRRec[0].campType : response.GetCampaignDetailsResult.campRRec[0].campType,
                            OpCode = response.GetCampaignDetailsResult.campRRec[0].campOp[i].opCode.ToInt(),
                            Qty = response.GetCampaignDetailsResult.campRRec[0].campOp[i].qty.ToInt(),
                            Time = response.GetCampaignDetailsResult.campRRec[0].campOp[i].time.ToDouble()
                        }
                        );
                }

                // Part rows come from campRRec[0].campPart and carry the part number, description,
                // quantity, damage code and claim code.
                for (int i = 0; i <= response.GetCampaignDetailsResult.campRRec[0].campPart.Length - 1; i++)
                {
                    listaClawCampanhasResultPecas.Add(
                        new ScaClawCampanhasResult()
                        {
                            ChassiNo = response.GetCampaignDetailsResult.campRRec[0].chassiNo == null
                           ? response.GetCampaignDetailsResult.campRRec[0].chassiNo : response.GetCampaignDetailsResult.campRRec[0].chassiNo,
                            DescrCod = response.GetCampaignDetailsResult.campRRec[0].campNo == null
                           ? response.GetCampaignDetailsResult.campRRec[0].campNo : response.GetCampaignDetailsResult.campRRec[0].campNo,
                            Description = response.GetCampaignDetailsResult.campRRec[0].descrCode.description.ToString() == null
                           ? response.GetCampaignDetailsResult.campRRec[0].descrCode.description.ToString() : response.GetCampaignDetailsResult.campRRec[0].descrCode.description.ToString(),
                            RepDate = response.GetCampaignDetailsResult.campRRec[0].repDate == null
                           ? response.GetCampaignDetailsResult.campRRec[0].repDate : response.GetCampaignDetailsResult.campRRec[0].repDate,
                            CampType = response.GetCampaignDetailsResult.campRRec[0].campType == null
                           ? response.GetCampaignDetailsResult.campRRec[0].campType : response.GetCampaignDetailsResult.campRRec[0].campType,
                            PartNo = response.GetCampaignDetailsResult.campRRec[0].campPart[i].partNo.ToInt(),
                            Descr = response.GetCampaignDetailsResult.campRRec[0].campPart[i].descr,
                            QtyB = response.GetCampaignDetailsResult.campRRec[0].campPart[i].qty.ToInt(),
                            DamageCode = response.GetCampaignDetailsResult.campRRec[0].campPart[i].damageCode,
                            ClaimCode = response.GetCampaignDetailsResult.campRRec[0].campPart[i].claimCode
                        }
                        );
                }

                // Services are merged onto header rows by position, and services beyond the header
                // rows are appended. Example: one header row and three services give three rows.
                // Row 0 keeps its header data plus service 0, and services 1 and 2 become their
                // own rows.
                int index = 0;
                int lastIndex = listaClawCampanhasResult.Count - 1;
                foreach (ScaClawCampanhasResult serv in listaClawCampanhasResultServicos)
                {
                    if (index <= lastIndex)
                    {
                        listaClawCampanhasResult[index].OpCode = serv.OpCode;
                        listaClawCampanhasResult[index].Qty = serv.Qty;
                        listaClawCampanhasResult[index].Time = serv.Time;
                    }
                    else
                    {
                        listaClawCampanhasResult.Add(serv);
                    }
                    index++;
                }

                index = 0;
                // lastIndex is recomputed after the service merge, so parts overlay the rows the
                // services produced. Continuing the example, two parts fill rows 0 and 1, and row
                // 2 keeps no part data.
                lastIndex = listaClawCampanhasResult.Count - 1;
                foreach (ScaClawCampanhasResult serv in listaClawCampanhasResultPecas)
                {
                    if (index <= lastIndex)
                    {
                        listaClawCampanhasResult[index].PartNo = serv.PartNo;
                        listaClawCampanhasResult[index].Descr = serv.Descr;
                        listaClawCampanhasResult[index].QtyB = serv.QtyB;
                        listaClawCampanhasResult[index].DamageCode = serv.DamageCode;
                        listaClawCampanhasResult[index].ClaimCode = serv.ClaimCode;
                    }
                    else
                    {
                        listaClawCampanhasResult.Add(serv);
                    }
                    index++;
                }

            }
            catch (Exception ex)
            {
                // Any error in the call or the merge, including a null descrCode or a null campOp
                // or campPart array, is rewrapped with code 412.
                throw new BeltaroException("Erro ao Buscar Campanha do Chassi Informado: " + ex.Message, null, 412, "", null);
            }

            return listaClawCampanhasResult;
        }


        /// <summary>
        /// Writes one claw:campCampRec element. Its fields match those AtualizaEnvia sets on the
        /// service record, and the campaign number and chassis come from the filter rather than the
        /// row.
        /// </summary>
        public void MontaBodyCampanhaClaw(XmlTextWriter writer, ScaClawCampanhasAtuRequest campanha)
		{
			writer.WriteStartElement("claw:campCampRec");

			writer.WriteElementString("claw:SpCostLimitCurrency", "");
			writer.WriteElementString("claw:campNo", clawCampanha.ToString());
			writer.WriteElementString("claw:chassiNo", clawChassi);
			writer.WriteElementString("claw:custNo", campanha.CustNo);
			writer.WriteElementString("claw:distrCampCode", "");
			writer.WriteElementString("claw:distrNationCode", campanha.DistrNationCode);
			writer.WriteElementString("claw:distrNo", campanha.DistrNo);
			writer.WriteElementString("claw:nationCode", campanha.NationCode);
			writer.WriteElementString("claw:prodType", campanha.ProdType.ToString());
			// This value is DateTime.Now formatted with the current culture's default pattern, not
			// a fixed XML date format.
			writer.WriteElementString("claw:repDate", DateTime.Now.ToString());

			writer.WriteEndElement();
		}

		/// <summary>
		/// Returns true and fills the credential and directory fields only when
		/// ClawUtilizaIntegracao is 'S'; any other value leaves them unchanged and returns false.
		/// </summary>
		public bool CarregaParCampanhasClaw(int empresa, int revenda)
		{
			this.scaParametroBaseModel = new ScaParametroBaseModel { Empresa = empresa, Revenda = revenda };
			this.scaParametroModel = this.scaParametroModulo.ObterRegistroScaParametro(scaParametroBaseModel);

			if (this.scaParametroModel.ClawUtilizaIntegracao == 'S')
			{
				this.clawDirArquivosEnviar = scaParametroModel.ClawDirEnviados;
				this.clawUsuario = scaParametroModel.ClawUsuario;
				// The stored password is decrypted here, and AtualizaEnvia passes the plain value
				// to the client credentials.
				this.clawSenha = MelveLin.Utils.BeltaroUtilsComponentes.DeCript(this.scaParametroModulo.ObterSenhaClaw(empresa, revenda));

				this.ValidaDirCampanhasClaw(scaParametroModel);
				return true;
			}
			else
			{
				return false;
			}
		}

		public void ParametrosClawXML()
		{
			this.inicio = 1;
			this.idTransacion = 0;
			// The name starts with a backslash and is joined directly to the directory. A
			// directory "X" gives "X\Claw_Request_Campanhas_" plus the yyyyMMdd date and ".xml".
			// Runs on the same day reuse that name.
			this.nomeArquivo = "\\Claw_Request_Campanhas_" + data_Hoje + ".xml";
			this.caminho = clawDirArquivosEnviar + nomeArquivo;
		}

		/// <summary>
		/// Opening the path with XmlTextWriter creates or truncates the file. The header's Security
		/// element holds fixed literal values, while the web service call takes its credentials
		/// from the loaded parameters. The writer is returned with five elements still open, down
		/// to claw:campRec, so the caller must add rows and close them.
		/// </summary>
		public XmlTextWriter MontaCabecalhoCampanhaClaw(string caminho)
		{
			XmlTextWriter writer = new XmlTextWriter(caminho, Encoding.UTF8);
			var type = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText";

			writer.WriteStartDocument();
			writer.Formatting = Formatting.Indented;

			// Start Envelope
			writer.WriteStartElement("SOAP-ENV:Envelope");

			writer.WriteAttributeString("xmlns:SOAP-ENV", "http://schemas.xmlsoap.org/soap/envelope/");
			writer.WriteAttributeString("xmlns:wsse", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");
			writer.WriteAttributeString("xmlns:tem", "http://tempuri.org/");
			writer.WriteAttributeString("xmlns:claw", "http://www.claw.scania.com/clawapi");


			//### SOAP HEADER

			// Start SOAP:Header
			writer.WriteStartElement("SOAP-ENV:Header");
			writer.WriteStartElement("wsse:Security");

			// Adding a bare xmlns attribute gives the Security element a default namespace on top
			// of its wsse prefix.
			writer.WriteAttributeString("xmlns", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");

			// Username
			writer.WriteElementString("wsse:Username", "claw-user-example");

			// Password
			writer.WriteStartElement("wsse:Password");
			writer.WriteAttributeString("Type", type);
			writer.WriteValue("<CLAW_PASSWORD>");
			writer.WriteEndElement();
			writer.WriteEndElement();

			// End SOAP:Header
			writer.WriteEndElement();


			//### SOAP BODY

			// Start SOAP:Body
			writer.WriteStartElement("SOAP-ENV:Body");


			// Inicio: tem:GetCampaignDetails
			writer.WriteStartElement("tem:GetCampaignDetails");

			// "campagin" is spelled as it appears in the service contract's request property used
			// in AtualizaEnvia.
			writer.WriteStartElement("tem:campagin");

			// Start claw:campRec
			writer.WriteStartElement("claw:campRec");

			return writer;

		}

		/// <summary>
		/// Only the first failing check is reported, because the tests are chained with else-if.
		/// RaiseBeltaroException is called every time; the "Parâmetros CLAW não configurados."
		/// message shows it is expected to raise only when a message was added.
		/// </summary>
		public void ValidaDirCampanhasClaw(ScaParametroModel parametros)
		{
			ExceptionList exc = new ExceptionList();

			if (parametros == null)
			{
				exc.AddMessage("Parâmetros CLAW não configurados.");
			}
			else if (string.IsNullOrEmpty(parametros.ClawDirEnviados))
			{
				exc.AddMessage("Não encontrou 'Diretório de saída de arquivos' nos Parametros CLAW.");
			}
			else if (!Directory.Exists(parametros.ClawDirEnviados))
			{
				// Directory.Exists also returns false when the path exists but cannot be read,
				// which yields this message too.
				exc.AddMessage("Não existe 'Diretório de saida de arquivos' informado nos parametros CLAW.");
			}

			exc.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
		}

        /// <summary>
        /// Reloads the parameters to choose the endpoint: 'P' for production, 'H' for homologation,
        /// anything else throws 412. AtualizaEnvia points the client at the returned URL.
        /// </summary>
        public string ObterUrl()
        {
            // The record is reloaded instead of reusing the one from CarregaParCampanhasClaw, so
            // an environment change made between the two calls takes effect.
            ScaParametroModel scaParametroModel = scaParametroModulo.ObterRegistroScaParametro(scaParametroBaseModel);

            string wsProd, wsHomo;

            // The parameter value is cast to char before the switch, so 'P' and 'H' are the only
            // values that match.
            this.clawAmbienteAtivo = (char)(scaParametroModel.ClawAmbienteAtivo);

            wsProd = scaParametroModel.ClawLinkWsProd;
            wsHomo = scaParametroModel.ClawLinkWsHomo;

            switch (clawAmbienteAtivo)
            {
                case 'P':
                    return wsProd;

                case 'H':
                    return wsHomo;

                default:
                    throw new BeltaroException("Ambiente CLAW não especificado.", null, 412, "", null);
            }
        }
    }
}
