/*
 * Handles the second complaint record of a guarantee, forwarding reads and deletes to
 * ScaDadosGarantiaReclamacao2Modulo. Before inserting or updating, it asks the defect-group and
 * failure services to validate the submitted codes as not inactive, and relies on those checks to
 * throw. All three collaborators are built from the same inherited DbContext. The caller's
 * optional transaction is passed to each check and to the write.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaDadosGarantiaReclamacao2Service :BaseModulo
    {

        private readonly ScaDadosGarantiaReclamacao2Modulo moduloBD;
        private readonly ScaCadFalhasService ModuloCadFalhas;
        private readonly ScaCadGrupoDefeitoService ModuloCadGrupoDefeito;

		public ScaDadosGarantiaReclamacao2Service(): this((IMelveLinDbContext)null) {}
        public ScaDadosGarantiaReclamacao2Service(IMelveLinDbContext dbContext) : base(dbContext)
        {
            moduloBD = new ScaDadosGarantiaReclamacao2Modulo(DbContext);
            ModuloCadFalhas = new ScaCadFalhasService(DbContext);
            ModuloCadGrupoDefeito = new ScaCadGrupoDefeitoService(DbContext);
        }

        public List<ScaDadosGarantiaReclamacao2Model> ObterListaScaDadosGarantiaReclamacao2(IDbTransaction transaction = null)
        {
            return moduloBD.ObterListaScaDadosGarantiaReclamacao2(transaction);
        }

        /// <summary>
        /// There are two overloads: this one reads by guarantee and complaint ids and returns a
        /// result type, while the next reads by guarantee id alone and returns a model.
        /// </summary>
        public ScaDadosGarantiaReclamacao2Result ObterRegistroScaDadosGarantiaReclamacao2(ScaDadosGarantiaReclamacao2IdRequest identificadorRegistro, IDbTransaction transaction = null)
        {
            return moduloBD.ObterRegistroScaDadosGarantiaReclamacao2(identificadorRegistro, transaction);
        }

        public ScaDadosGarantiaReclamacao2Model ObterRegistroScaDadosGarantiaReclamacao2(long IdGarantia, IDbTransaction transaction = null)
        {
            return moduloBD.ObterRegistroScaDadosGarantiaReclamacao2(IdGarantia, transaction);
        }

        /// <summary>
        /// Both codes are validated before the insert, so an exception from either check stops the
        /// write.
        /// </summary>
        public string CriaRegistroScaDadosGarantiaReclamacao2(ScaDadosGarantiaReclamacao2CodModel registro, IDbTransaction transaction = null)
        {
            ModuloCadGrupoDefeito.ValidaCadGrupoDefeitoInativo(registro.CodGrupoDefeito, transaction);
            ModuloCadFalhas.ValidaCadFalhaInativo(registro.CodFalha, transaction);
            return moduloBD.CriaRegistroScaDadosGarantiaReclamacao2(registro, transaction);
        }

        /// <summary>
        /// Runs the change-based checks first, then validates both codes again whether or not they
        /// changed, before the update is issued.
        /// </summary>
        public string AlteraRegistroScaDadosGarantiaReclamacao2(ScaDadosGarantiaReclamacao2CodModel registro, ScaDadosGarantiaReclamacao2BaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            VerificaCadastroExistentes(registro, transaction);
            ModuloCadGrupoDefeito.ValidaCadGrupoDefeitoInativo(registro.CodGrupoDefeito, transaction);
            ModuloCadFalhas.ValidaCadFalhaInativo(registro.CodFalha, transaction);

            return moduloBD.AlteraRegistroScaDadosGarantiaReclamacao2(registro, identificadorRegistro, transaction);
        }

        public string ExcluiRegistroScaDadosGarantiaReclamacao2(long IdGarantiaReclama2, IDbTransaction transaction = null)
        {
            return moduloBD.ExcluiRegistroScaDadosGarantiaReclamacao2(IdGarantiaReclama2, transaction);
        }

        /// <summary>
        /// Reads the stored record for the same guarantee and complaint ids and validates a code
        /// only when it differs from the stored value. For example, a stored CodFalha equal to the
        /// submitted one skips the failure check.
        /// </summary>
        public void VerificaCadastroExistentes(ScaDadosGarantiaReclamacao2CodModel registro, IDbTransaction transaction = null)
        {
            var request = new ScaDadosGarantiaReclamacao2IdRequest()
            {
                IdGarantia = registro.IdGarantia,
                IdGarantiaReclama2 = registro.IdGarantiaReclama2
            };

            // Goes through this class's own request overload and passes the caller's transaction,
            // so the read happens within that transaction.
            var cadastroAtual = ObterRegistroScaDadosGarantiaReclamacao2(request, transaction);

            if (cadastroAtual.CodGrupoDefeito != registro.CodGrupoDefeito)
            {
                ModuloCadGrupoDefeito.ValidaCadGrupoDefeitoInativo(registro.CodGrupoDefeito, transaction);
            }
            
            if (cadastroAtual.CodFalha != registro.CodFalha)
            {
                ModuloCadFalhas.ValidaCadFalhaInativo(registro.CodFalha, transaction);
            }
        }
    }
}
