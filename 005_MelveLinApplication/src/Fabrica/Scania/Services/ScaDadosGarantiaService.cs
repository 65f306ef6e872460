/*
 * Manages guarantee header records through ScaDadosGarantiaModulo and adds rules around it.
 * Creation rejects a zero OS or request number, generates a guarantee number through
 * ScaGeralService when the supplied one is missing or short, and validates the guarantee type and
 * maintenance codes before inserting. Updates read the stored header and revalidate only changed
 * codes. ObterRegistroOrdemServico reads OS data and overwrites its fields with defaults for a
 * new, open guarantee.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaDadosGarantiaService :BaseModulo
    {
        private readonly ScaDadosGarantiaModulo modulo;
        private readonly ScaCadTipoGarantiaService moduloTipoGarantia;
        private readonly ScaCadManutencaoFlexibleService moduloManutencaoFlexible;
        public ScaDadosGarantiaService(): this((IMelveLinDbContext)null) {}
        public ScaDadosGarantiaService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            modulo = new ScaDadosGarantiaModulo(DbContext);
            moduloTipoGarantia = new ScaCadTipoGarantiaService(DbContext);
            moduloManutencaoFlexible = new ScaCadManutencaoFlexibleService(DbContext);
        }
        /// <summary>
        /// A field initializer runs before the constructor body. It uses the parameterless
        /// constructor, so it is not given this instance's DbContext.
        /// </summary>
        private readonly ScaGeralService moduloGeral = new ScaGeralService();

        public List<ScaDadosGarantiaMarcaModel> ObterListaScaDadosGarantia(IDbTransaction transaction = null)
        {
            return modulo.ObterListaScaDadosGarantia(transaction);
        }

        public ScaDadosGarantiaResult ObterRegistroScaDadosGarantia(ScaDadosGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return modulo.ObterRegistroScaDadosGarantia(identificadorRegistro, transaction);
        }

        /// <summary>
        /// Fetches data for an OS and resets it as a template for a new guarantee: id 0, situation
        /// 'A'/'ABERTA', and the occurrence date set to now.
        /// </summary>
        public ScaDadosGarantiaResult ObterRegistroOrdemServico(ScaDadosGarantiaFiltroOs identificadorRegistro, IDbTransaction transaction = null)
        {
            var retorno = modulo.ObterRegistroOrdemServico(identificadorRegistro, transaction);

            retorno.IdGarantia = 0;
            // NroRr becomes the four-digit current year. That is shorter than ten characters, so
            // if this value is submitted unchanged to CriaRegistroScaDadosGarantia, a full number
            // is generated there.
            retorno.NroRr = DateTime.Now.ToString("yyyy");
            retorno.CodSituacaoRr = "A";
            retorno.DesSituacaoRr = "ABERTA";
            retorno.Desmembramento = 'N';
            retorno.OrigemCriacao = 'M';
            retorno.DtaOcorrencia = DateTime.Now;

            return retorno;
        }

        public long ObterIdGarantia(string NroGarantia, IDbTransaction transaction = null)
        {
            return modulo.ObterIdGarantia(NroGarantia, transaction);
        }

        public Int64 ObterIdGarantiaPorOs(int empresa, int revenda, int nroOs, int nroSolicitacao, IDbTransaction transaction = null)
        {
            return modulo.ObterIdGarantiaPorOs(empresa, revenda, nroOs, nroSolicitacao, transaction);
        }

        public ScaDadosConfimacaoInclusaoGarantiaResult CriaRegistroScaDadosGarantia(ScaDadosGarantiaCodModel registro, IDbTransaction transaction = null)
        {
            // Both numbers are required: zero counts as not provided and is rejected with status
            // 412 before anything else runs.
            if (registro.NroOs == 0)
                throw new BeltaroException("Nro O.S. não informado.", null, 412);
            if (registro.NroSolicitacao == 0)
                throw new BeltaroException("Nro Solicitação não informado.", null, 412);

            string NroRr = registro.NroRr;

            // A number is generated when the supplied one is null, empty or under 10 characters. A
            // 4-character value such as a bare year is replaced, while a 10-character value is
            // kept as given.
            if (string.IsNullOrEmpty(NroRr) || NroRr.Length < 10)
            {
                // Called without the transaction, passing only Empresa and Revenda from the
                // record.
                NroRr = moduloGeral.GeraProximoNumeroGarantia(new ScaParametroBaseModel() { Empresa = registro.Empresa, Revenda = registro.Revenda });
            }
            // On insert both codes are always validated, unlike the update path, which checks only
            // the codes that changed.
            moduloTipoGarantia.VerificaTipoGarantia(registro.CodTipoGarantia, transaction);
            moduloManutencaoFlexible.VerificaManutencaoFlexible(registro.CodManutencao, transaction);

            return modulo.CriaRegistroScaDadosGarantia(registro, NroRr, transaction);
        }

        public string AlteraRegistroScaDadosGarantia(ScaDadosGarantiaCodModel registro, ScaDadosGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            VerificaCadastrosExistente(registro, transaction);
            return modulo.AlteraRegistroScaDadosGarantia(registro, identificadorRegistro, transaction);
        }


        public string ExcluiRegistroScaDadosGarantia(Int64 IdGarantia, IDbTransaction transaction = null)
        {
            return modulo.ExcluiRegistroScaDadosGarantia(IdGarantia, transaction);
        }


        /// <summary>
        /// Loads the stored header by IdGarantia within the caller's transaction and validates a
        /// code only when it differs. For example, an unchanged CodTipoGarantia skips
        /// VerificaTipoGarantia, while a changed CodManutencao still runs
        /// VerificaManutencaoFlexible.
        /// </summary>
        public void VerificaCadastrosExistente(ScaDadosGarantiaCodModel registro, IDbTransaction transaction = null)
        {
            var filtro = new ScaDadosGarantiaBaseModel() { IdGarantia = registro.IdGarantia };
            var registroAtual = modulo.ObterRegistroScaDadosGarantia(filtro, transaction);

            if (registroAtual.CodTipoGarantia != registro.CodTipoGarantia)
            {
                moduloTipoGarantia.VerificaTipoGarantia(registro.CodTipoGarantia, transaction);
            }

            if (registroAtual.CodManutencao != registro.CodManutencao)
            {
                moduloManutencaoFlexible.VerificaManutencaoFlexible(registro.CodManutencao, transaction);
            }
        }
    }
}
