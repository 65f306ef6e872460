/*
 * Manages the CLAW credentials linked to a user: records are read and written through
 * ScaUsuarioClawModulo, and passwords are stored only after passing through
 * BeltaroUtilsComponentes.Cript. Creating a record checks the confirmation, encrypts the password
 * and inserts it with fresh timestamps. Updating first changes the password on the CLAW portal
 * through a generated service client, authenticating with the stored password after DeCript, and
 * rewrites the local record only when the portal answers code 00. Every database call takes an
 * optional IDbTransaction that is passed unchanged to the module.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaUsuarioClawService : BaseModulo
    {
        private readonly ScaUsuarioClawModulo modulo;

        public ScaUsuarioClawService() : this(null) { }
        /// <summary>
        /// The module is built from the DbContext the base class holds once its constructor has
        /// run, so the service and the module share one context; the parameterless constructor
        /// sends null into this chain.
        /// </summary>
        public ScaUsuarioClawService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            modulo = new ScaUsuarioClawModulo(DbContext);
        }

        /// <summary>
        /// Obtém lista com todas as empresas vinculadas ao usuário.
        /// </summary>
        /// <param name="transaction"></param>
        /// <returns>List<ScaUsuarioClawObtemUsuarioModel></returns>
        public List<ScaUsuarioClawObtemUsuarioModel> ObterListaScaUsuarioClaw(IDbTransaction transaction = null)
        {
            return modulo.ObterListaScaUsuarioClaw(transaction);
        }

        /// <summary>
        /// Obtém registro de usuário CLAW pelo identificador.
        /// </summary>
        /// <param name="identificadorRegistro"></param>
        /// <param name="transaction"></param>
        /// <returns>ScaUsuarioClawObtemUsuarioModel</returns>
        public ScaUsuarioClawObtemUsuarioModel ObterRegistroScaUsuarioClaw(ScaUsuarioClawBaseModel identificadorRegistro,IDbTransaction transaction = null)
        {
            return modulo.ObterRegistroScaUsuarioClaw(identificadorRegistro, transaction);
        }

        /// <summary>Cria registro de usuário Claw</summary>
        /// <param name="registro"></param>
        /// <param name="transaction"></param>
        /// <returns>string</returns>
        public string CriaRegistroScaUsuarioClaw(ScaUsuarioClawCriaUsuarioModel registro, IDbTransaction transaction = null)
        {
            // Ordinal, case-sensitive string comparison; if both values are null the check passes.
            if (registro.SenhaClaw != registro.ConfirmarSenha)
            {
                throw new BeltaroException("Campos Nova senha e Confirmar Senha não conferem!");
            }

            // The caller's registro is changed in place: after this line its SenhaClaw holds the
            // encrypted value, not the typed one.
            string senha = BeltaroUtilsComponentes.Cript(registro.SenhaClaw);
            registro.SenhaClaw = senha;

            // Each timestamp reads the clock separately, so the two can differ by a few ticks.
            var model = new ScaUsuarioClawModel {
                Usuario = registro.Usuario,
                UsuarioClaw = registro.UsuarioClaw,
                SenhaClaw = registro.SenhaClaw,
                DtaCriacao = DateTime.Now,
                DtaAlteracao = DateTime.Now
            };

            return modulo.CriaRegistroScaUsuarioClaw(model, transaction);
        }

        /// <summary>Altera registro de usuário Claw</summary>
        /// <param name="registro"></param>
        /// <param name="transaction"></param>
        /// <returns>string</returns>
        public string AlteraRegistroScaUsuarioClaw(ScaUsuarioClawEstruturaUpdateClawModel registro,IDbTransaction transaction = null)
        {
            // In this model the confirmation lives in VerificacaoSenha, while the new password
            // comes from NovosDadosRegistro.
            if (registro.VerificacaoSenha.ConfirmarSenha != registro.NovosDadosRegistro.SenhaClaw)
            {
                throw new BeltaroException("Campos Nova senha e Confirmar Senha não conferem!");
            }


            // The portal is changed before the database; when it returns null or any code other
            // than 00, the local record is left untouched.
            var resultClaw = AlteraSenhaClaw(registro);
            if(resultClaw != null && resultClaw.ChangePasswordResult.resultCode == "00")
            {
                // Encryption must follow AlteraSenhaClaw, which sends NovosDadosRegistro.SenhaClaw
                // to the portal as the new plain password; encrypting earlier would make the
                // encrypted text the portal password.
                string senha = BeltaroUtilsComponentes.Cript(registro.NovosDadosRegistro.SenhaClaw);
                registro.NovosDadosRegistro.SenhaClaw = senha;
                // Read outside the caller's transaction, only to carry the original DtaCriacao
                // into the rewritten record.
                var dadosRegistro = modulo.ObterRegistroScaUsuarioClaw(registro.IdentificadorRegistro);

                var model = new ScaUsuarioClawModel
                {
                    Usuario = registro.NovosDadosRegistro.Usuario,
                    UsuarioClaw = registro.NovosDadosRegistro.UsuarioClaw,
                    SenhaClaw = registro.NovosDadosRegistro.SenhaClaw,
                    DtaCriacao = dadosRegistro.DtaCriacao,
                    DtaAlteracao = DateTime.Now
                };

                // The row to update is found by Usuario alone, taken from IdentificadorRegistro
                // rather than from the new data.
                var identificadorRegistro = new ScaUsuarioClawBaseModel() { Usuario = registro.IdentificadorRegistro.Usuario };
            
                return modulo.AlteraRegistroScaUsuarioClaw( model,identificadorRegistro, transaction);
            }else
            {
                // Failure comes back as a returned message, not an exception, so callers get a
                // string on both paths.
                return "Não foi possivel obter os dados para continuar com a alteração.";
            }
           
        }

        /// <summary>
        /// Altera senha do portal Claw
        /// </summary>
        /// <param name="registro"></param>
        /// <returns></returns>
        public EduClawServiceReference.ChangePasswordResponse AlteraSenhaClaw(ScaUsuarioClawEstruturaUpdateClawModel registro)
        {
            var identificadorRegistro = new ScaUsuarioClawVerificaSenhaModel();
            identificadorRegistro.Usuario = registro.IdentificadorRegistro.Usuario;

            // The stored password is decrypted and used twice: as previousPassword in the request
            // and as the credential that authenticates the call.
            string senhaClaw = BeltaroUtilsComponentes.DeCript(modulo.VerificaSenhaScaUsuarioClaw(identificadorRegistro));

            var Service5 = new EduClawServiceReference.Service5_0Client();

            var chageRequest = new EduClawServiceReference.ChangePasswordRequest();
            var reqPass = new EduClawServiceReference.passwordRequest();
            reqPass.username = registro.NovosDadosRegistro.UsuarioClaw;
            reqPass.previousPassword = senhaClaw;
            reqPass.newPassword = registro.NovosDadosRegistro.SenhaClaw;
            chageRequest.request = reqPass;

            // The login comes from NovosDadosRegistro, so it has to be the portal user that the
            // stored password belongs to.
            Service5.ClientCredentials.UserName.UserName = registro.NovosDadosRegistro.UsuarioClaw;
            Service5.ClientCredentials.UserName.Password = senhaClaw;
            var result = Service5.ChangePassword(chageRequest);

            return result;
        }

        /// <summary>
        /// Metodo que verifica se uma senha informada pelo usuario no CNP e a mesma senha do refresh.
        /// </summary>
        /// <param name="identificadorRegistro"></param>
        /// <returns>bool</returns>
        public bool VerificaSenhaScaUsuarioClaw(ScaUsuarioClawVerificaSenhaModel identificadorRegistro,IDbTransaction transaction = null) {
            // The stored value is decrypted and compared with SenhaAtual by ordinal equality; any
            // difference, including letter case, returns false.
            string senhaClaw = BeltaroUtilsComponentes.DeCript(modulo.VerificaSenhaScaUsuarioClaw(identificadorRegistro, transaction));
            if (identificadorRegistro.SenhaAtual == senhaClaw)
            {
                return true;
            }
            return false;
        }

    }
}
