/*
 * Queries an external claim web service over WCF for a warranty claim's status and for a
 * single-sign-on token, for one company and dealer pair. Both public operations first call
 * CarregaParametroClaw, which reads that dealer's CLAW parameters, decrypts the service password
 * and stores credentials, the DN number and directory paths in instance fields that later steps
 * read. The status query looks up the work order's chassis, sends one claim record, maps the first
 * returned record into a result, stores it under a fresh id and returns it. The token call puts
 * the current user's own stored CLAW login in the request body and the dealer's credentials on the
 * client. Database lookups and inserts are delegated to module classes.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System;
using System.Net;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System.ServiceModel.Security;
using EduClawServiceReference;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using claim = EduClawServiceReference.claimStatusClaimStatusRec;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// The credential and directory fields are overwritten by every CarregaParametroClaw call, so
    /// they always reflect the most recently loaded company and dealer.
    /// </summary>
    public class ScaIntegracaoClawService : BaseModulo
    {
        private readonly ScaParametroService scaParametroService;
        private readonly ScaParametroBaseModel scaParametroBaseModel;
        private readonly ScaUsuarioClawModulo scaUsuarioClawModulo;
        private readonly ScaIntegracaoClawModulo scaIntegracaoClawModulo;
        private readonly FuncoesGerais funcoesGerais;
        /// <summary>
        /// These stay null until CarregaParametroClaw succeeds with integration enabled.
        /// </summary>
        private string clawDirGerados;
        private string clawDirEnviados;
        private string clawDirRecebidos;
        /// <summary>
        /// Used as the WCF client credentials in both service calls; clawSenha holds the already
        /// decrypted password.
        /// </summary>
        private string clawUsuario;
        private string clawSenha;
        private string numeroDn;
        /// <summary>
        /// Set on each status query from the work order lookup, before it is trimmed for the
        /// request.
        /// </summary>
        private string chassiNo;

        public ScaIntegracaoClawService() : base()
        {
            this.scaParametroService = new ScaParametroService();
            this.scaParametroBaseModel = new ScaParametroBaseModel();
            this.scaUsuarioClawModulo = new ScaUsuarioClawModulo();
            this.scaIntegracaoClawModulo = new ScaIntegracaoClawModulo();
            this.funcoesGerais = new FuncoesGerais();
        }


        /// <summary>
        /// Builds a claim status request from the work order, calls the service, converts the first
        /// returned claim into a result and inserts it before returning it.
        /// </summary>
        public ScaClawStatusGarantiaResult StatusGarantiaClaw(StatusGarantiaClawRequest filtro)
        {
            // This check sits outside the try, so this exception reaches the caller without the
            // prefix added in the catch below.
            if (!CarregaParametroClaw(filtro.Empresa, filtro.Revenda)){
                    throw new BeltaroException("Aviso CLAW: Utiliza Integracao desabilitado (ClawUtilizaIntegracao -> 'N'). ", null, (int)HttpStatusCode.PreconditionFailed);
            }

            claim info = new claim();
            claimStatusClaimStatusRecClawValues clawValues = new claimStatusClaimStatusRecClawValues();

            // Also outside the try: a failure in this lookup propagates as it is, not wrapped.
            chassiNo = ObterNumeroChassi(filtro.Empresa, filtro.Revenda, filtro.WorkOrdNoField);

            info.nationCode = "BR";
            info.custNo = numeroDn;
            info.workOrdNo = filtro.WorkOrdNoField;
            info.jobNo = "1";
            info.prodType = "1";
            // Only the last seven characters are sent; for example "9BSR6X40003912345" becomes
            // "3912345". A value shorter than seven characters makes Substring throw before any
            // request is built.
            info.chassiNo = chassiNo.Substring(chassiNo.Length - 7);

            clawValues.dmsRefNo = filtro.DmsRefNo;

            info.clawValues = clawValues;

            GetClaimDataRequest er = new GetClaimDataRequest()
            {
                claim = new claimStatus()
                {
                    interfaceVersion = "5.0",
                    claimStatusRec = new claim[1]
                }
            };
            // The array was created with one empty slot; the single claim record is placed here.
            er.claim.claimStatusRec[0] = info;

            try
            {
                Service5_0Client svc = new Service5_0Client();
                GetClaimDataResponse dr = new GetClaimDataResponse();
                ScaClawStatusGarantiaResult dataRecord = new ScaClawStatusGarantiaResult();
                // Credentials must be set on the client before GetClaimData runs; they come from
                // the parameters loaded at the start of the method.
                UserNamePasswordClientCredential credentials = svc.ClientCredentials.UserName;
                credentials.UserName = clawUsuario;
                credentials.Password = clawSenha;
                
                dr = svc.GetClaimData(er);
                
                
                if (dr == null){
                    throw new BeltaroException("Aviso no Status da Garantia (CLAW): Sem resposta do end-point. ", null, (int)HttpStatusCode.PreconditionFailed);
                }

                // Only claimRec[0] is read below; any further records are ignored.
                if (dr.GetClaimDataResult.claimRec.Length == 0){
                    throw new BeltaroException("Sem dados no retorno da consulta para Número O.S. e Número RR informados . ", null, (int)HttpStatusCode.PreconditionFailed);
                }

                dataRecord.Empresa = filtro.Empresa;
                dataRecord.Revenda = filtro.Revenda;
                dataRecord.DataStatus = dr.GetClaimDataResult.claimRec[0].requestValues.repDate;
                // Each TryParse turns text that cannot be parsed into null instead of failing the
                // whole mapping.
                dataRecord.NumeroOs = long.TryParse(dr.GetClaimDataResult.claimRec[0].requestValues.workOrdNo, out long workOrdNo) ? (long?)workOrdNo : null;
                // This out variable is a new local int that hides the chassiNo field for the rest
                // of the try block; the field still holds the full looked-up string.
                dataRecord.Chassi = int.TryParse(dr.GetClaimDataResult.claimRec[0].requestValues.chassiNo, out int chassiNo) ? (int?)chassiNo : null;
                // char.TryParse succeeds only for a string of exactly one character, so "W" gives
                // 'W' while "AB" or an empty value gives null.
                dataRecord.Tipo = char.TryParse(dr.GetClaimDataResult.claimRec[0].requestValues.claimType, out char tipo) ? (char?)tipo : null;
                dataRecord.RrCampanha = int.TryParse(dr.GetClaimDataResult.claimRec[0].requestValues.campNo, out int campNo) ? (int?)campNo : null;
                dataRecord.PecaDanificada = dr.GetClaimDataResult.claimRec[0].requestValues.damagePartNo;
                dataRecord.CodFalha = int.TryParse(dr.GetClaimDataResult.claimRec[0].requestValues.failureCode, out int failureCode) ? (int?)failureCode : null;
                dataRecord.DescricaoDaFalha = dr.GetClaimDataResult.claimRec[0].requestValues.workshopText;
                dataRecord.DataReclamacao = dr.GetClaimDataResult.claimRec[0].requestValues.complainDate;
                dataRecord.CodResultado = dr.GetClaimDataResult.claimRec[0].responseValues.resultCode;
                dataRecord.Descricao = dr.GetClaimDataResult.claimRec[0].responseValues.resultCodeDescr.description;
                dataRecord.Resposta = dr.GetClaimDataResult.claimRec[0].responseValues.claimsReply.description;
                dataRecord.NfCredito = long.TryParse(dr.GetClaimDataResult.claimRec[0].responseValues.creditNote, out long creditNote) ? (long?)creditNote : null;
                // The credit date is turned into text and parsed back, so a default value survives
                // as DateTime.MinValue and is handled by the check below.
                dataRecord.DataNfCredito = DateTime.TryParse(dr.GetClaimDataResult.claimRec[0].responseValues.creditDate.ToString(), out DateTime creditDate) ? (DateTime?)creditDate : null;

                // A null DataNfCredito compares as false here and stays null; only a MinValue date
                // is cleared.
                if (dataRecord.DataNfCredito <= DateTime.MinValue){
                    dataRecord.DataNfCredito = null;
                }

                ((ScaClawStatusGarantiaBaseResult)dataRecord).IdStatusGarantia = (long)this.funcoesGerais.BuscaProximoNumero(1, 1, "SCA_STATUS_GARANTIA", "ID_STATUS_GARANTIA");
                // The insert's returned string is discarded; if it fails, the catch wraps the
                // error and nothing is returned.
                CriaRegistroScaStatusGarantia(dataRecord);

                return dataRecord;
            }
            catch (Exception e)
            {
                // Every failure inside the try is wrapped here, including the two
                // BeltaroExceptions thrown above, so their messages arrive prefixed with this text
                // and always carry PreconditionFailed.
                throw new BeltaroException("Erro ao Buscar Status da Garantia (CLAW): " + e.Message, null, (int)HttpStatusCode.PreconditionFailed);
            }
        }

        /// <summary>
        /// Requests an SSO token for the user making the current request, using that user's stored
        /// CLAW login.
        /// </summary>
        [System.ServiceModel.OperationContract]
        public ScaClawTokenGeradoResult ObtemTokenClaw(ScaClawTokenRequest filtro)
        {
            GetSSOTokenRequest ssoTokenRequest = new GetSSOTokenRequest();
            ScaClawTokenGeradoResult tokenGerado = new ScaClawTokenGeradoResult();
            GetSSOTokenResponse tokenResponse = new GetSSOTokenResponse();
            tokenRequest tokenRequestDatas = new tokenRequest();
            ScaUsuarioClawBaseModel registro = new ScaUsuarioClawBaseModel();
            Service5_0Client svc = new Service5_0Client();

            // Unlike the status query, a disabled integration here yields an empty result instead
            // of an exception.
            if(!CarregaParametroClaw(filtro.Empresa, filtro.Revenda)){
                return tokenGerado;
            }

            try
            {
                // The user id comes from the request context; text that is not a number makes
                // ToInt32 throw, which the catch wraps.
                registro.Usuario = Convert.ToInt32(ContextRequest.ContextUser());
                ScaUsuarioClawUpdateUsuarioModel usuClaw = ObterScaUsuarioSenhaClaw(registro, null);

                tokenRequestDatas.interfaceVersion = "5.0";
                tokenRequestDatas.username = usuClaw.UsuarioClaw;
                // The user's password is stored encrypted and is decrypted only to fill the
                // request body.
                tokenRequestDatas.password = BeltaroUtilsComponentes.DeCript(usuClaw.SenhaClaw);

                ssoTokenRequest.request = tokenRequestDatas;
                UserNamePasswordClientCredential credentials = svc.ClientCredentials.UserName;
                // Two credential sets are in play: the dealer's service login on the client, the
                // user's login inside the request.
                credentials.UserName = clawUsuario;
                credentials.Password = clawSenha;
                
                tokenResponse = svc.GetSSOToken(ssoTokenRequest);
                
                // A missing result returns the still empty token object with default field values.
                if (tokenResponse.GetSSOTokenResult == null){
                    return tokenGerado;
                }
                
                tokenGerado.InterfaceVersion = tokenResponse.GetSSOTokenResult.interfaceVersion;
                tokenGerado.ResultCode = tokenResponse.GetSSOTokenResult.resultCode;
                tokenGerado.Description = tokenResponse.GetSSOTokenResult.description;
                tokenGerado.SSOToken = tokenResponse.GetSSOTokenResult.SSOToken;

                return tokenGerado;
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao Gerar SSOToken (CLAW): " + e.Message, null, (int)HttpStatusCode.PreconditionFailed);
            }

        }

        /// <summary>
        /// Returns false when no parameter record exists or ClawUtilizaIntegracao is not 'S';
        /// otherwise fills the fields, validates them and returns true.
        /// </summary>
        public bool CarregaParametroClaw(int empresa, int revenda)
        {
            var int_parametrosScania = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = empresa, Revenda = revenda });

            if (int_parametrosScania != null && int_parametrosScania.ClawUtilizaIntegracao == 'S'){
                this.clawDirGerados = int_parametrosScania.ClawDirGerados;
                this.clawDirEnviados = int_parametrosScania.ClawDirEnviados;
                this.clawDirRecebidos = int_parametrosScania.ClawDirRecebidos;
                this.clawUsuario = int_parametrosScania.ClawUsuario;
                // The decrypted password is also written back to the parameter model, so the
                // validation below checks the decrypted value rather than the stored one.
                this.clawSenha = int_parametrosScania.ClawSenha = BeltaroUtilsComponentes.DeCript(new ScaParametroService().ObterSenhaClaw(empresa, revenda));
                this.numeroDn = int_parametrosScania.NumeroDn;

                // The fields are assigned before validation, so they are already overwritten even
                // when validation throws.
                ValidaDiretorioCategoria(int_parametrosScania);
                
                return true;
            }
            else{
                return false;
            }
        }

        /// <summary>
        /// Gathers a message for every missing setting, then raises them together, so one failure
        /// reports all gaps at once.
        /// </summary>
        public void ValidaDiretorioCategoria(ScaParametroModel parametros)
        {
            ExceptionList objException = new ExceptionList();

            if (parametros == null){
                objException.AddMessage("Parâmetros CLAW não configurados.");
            }
            else{
                if (string.IsNullOrEmpty(parametros.NumeroDn)){
                    objException.AddMessage("Não encontrou 'Número DN' nos parametros. ");
                }

                if (string.IsNullOrEmpty(parametros.ClawDirGerados)){
                    objException.AddMessage("Não encontrou 'Diretório de saída de arquivos gerados' nos Parametros CLAW. ");
                }

                if (string.IsNullOrEmpty(parametros.ClawDirEnviados)){
                    objException.AddMessage("Não encontrou 'Diretório de saída de arquivos enviados' nos Parametros CLAW. ");
                }

                if (string.IsNullOrEmpty(parametros.ClawDirRecebidos)){
                    objException.AddMessage("Não encontrou 'Diretório de entrada de arquivos recebidos' nos Parametros CLAW. ");
                }

                if (string.IsNullOrEmpty(parametros.ClawUsuario)){
                    objException.AddMessage("Não encontrou 'usário CLAW' nos Parametros CLAW. ");
                }

                if (string.IsNullOrEmpty(parametros.ClawSenha)){
                    objException.AddMessage("Não encontrou 'senha CLAW' nos Parametros CLAW. ");
                }
            }
            // Called in both branches, so a null model and missing fields are reported through the
            // same PreconditionFailed path.
            objException.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Passes straight to the module; the optional transaction defaults to null.
        /// </summary>
        public ScaUsuarioClawUpdateUsuarioModel ObterScaUsuarioSenhaClaw(ScaUsuarioClawBaseModel identificadorRegistro, IDbTransaction transaction = null){
            return this.scaUsuarioClawModulo.ObterScaUsuarioSenhaClaw(identificadorRegistro, transaction);
        }

        /// <summary>
        /// Returns the full chassis text for the work order; StatusGarantiaClaw trims it to seven
        /// characters.
        /// </summary>
        public string ObterNumeroChassi(int empresa, int revenda, string nroOs, IDbTransaction transaction = null){
            return this.scaIntegracaoClawModulo.ObterNumeroChassi(empresa, revenda, nroOs, transaction);
        }

        /// <summary>
        /// The result object must already carry its IdStatusGarantia, which StatusGarantiaClaw sets
        /// just before calling this.
        /// </summary>
        public string CriaRegistroScaStatusGarantia(ScaClawStatusGarantiaResult registro, IDbTransaction transaction = null){
            return this.scaIntegracaoClawModulo.CriaRegistroScaStatusGarantia(registro, transaction);
        }
    }
}
