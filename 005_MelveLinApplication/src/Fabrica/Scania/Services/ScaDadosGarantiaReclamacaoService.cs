/*
 * Handles the main complaint record of a guarantee, forwarding reads, writes and deletes to
 * ScaDadosGarantiaReclamacaoModulo. Inserts validate the optional guarantee-set and manufacturer
 * codes when present and always validate the warranty nature code. Updates first read the stored
 * record and validate only the codes that changed. The checks are delegated to three cadastro
 * services and are expected to throw, so a failed check stops the write.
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
    public class ScaDadosGarantiaReclamacaoService :BaseModulo
    {
        private readonly ScaDadosGarantiaReclamacaoModulo moduloBD;
        private readonly ScaCadFabricanteService moduloScaCadFabricante;
        private readonly ScaNaturezaGarantiaService moduloScaNaturezaGarantia;
        private readonly ScaCadConjuntoGarantiaService moduloScaConjuntoGarantiaModulo;
        public ScaDadosGarantiaReclamacaoService(): this((IMelveLinDbContext)null) {}
        public ScaDadosGarantiaReclamacaoService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            moduloBD = new ScaDadosGarantiaReclamacaoModulo(DbContext);
            // Created with its parameterless constructor, so unlike the other two collaborators it
            // is not given this service's DbContext; its check below also receives no transaction.
            moduloScaCadFabricante = new ScaCadFabricanteService();
            moduloScaNaturezaGarantia = new ScaNaturezaGarantiaService(DbContext);
            moduloScaConjuntoGarantiaModulo = new ScaCadConjuntoGarantiaService(DbContext);
        }

        public List<ScaDadosGarantiaReclamacaoModel> ObterListaScaDadosGarantiaReclamacao(IDbTransaction transaction = null)
        {
            return moduloBD.ObterListaScaDadosGarantiaReclamacao(transaction);
        }

        public ScaDadosGarantiaReclamacaoResult ObterRegistroScaDadosGarantiaReclamacao(ScaDadosGarantiaReclamacaoIdRequest identificadorRegistro, IDbTransaction transaction = null)
        {
            return moduloBD.ObterRegistroScaDadosGarantiaReclamacao(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaDadosGarantiaReclamacao(ScaDadosGarantiaReclamacaoCodModel registro, IDbTransaction transaction = null)
        {
            // IdCgarantia is nullable; the cast to int runs only when a value is present, and a
            // null value skips the check entirely.
            if (registro.IdCgarantia != null)
            {
                moduloScaConjuntoGarantiaModulo.VerificaCodigoConjuntoGarantiaInativo((int) registro.IdCgarantia, transaction);
            }

            // The nature code has no null guard and is validated on every insert.
            moduloScaNaturezaGarantia.ValidaCadNaturezaGarantia(registro.CodNaturezaGarantia, transaction);

            if (registro.CodFabricante != null)
            {
                moduloScaCadFabricante.VerificarFabricante((int)registro.CodFabricante);
            }

            return moduloBD.CriaRegistroScaDadosGarantiaReclamacao(registro, transaction);
        }

        public string AlteraRegistroScaDadosGarantiaReclamacao(ScaDadosGarantiaReclamacaoCodModel registro, ScaDadosGarantiaReclamacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The caller's transaction is passed, so the stored record is read inside it.
            VerificaCadastrosExistentes(registro, transaction);

            return moduloBD.AlteraRegistroScaDadosGarantiaReclamacao(registro, identificadorRegistro, transaction);
        }

        public string ExcluiRegistroScaDadosGarantiaReclamacao(long IdGarantiaReclama, IDbTransaction transaction = null)
        {
            return moduloBD.ExcluiRegistroScaDadosGarantiaReclamacao(IdGarantiaReclama, transaction);
        }

        /// <summary>
        /// Private counterpart of the update check: it reads the stored record through the module
        /// and compares each submitted code with it.
        /// </summary>
        private void VerificaCadastrosExistentes(ScaDadosGarantiaReclamacaoCodModel registro, IDbTransaction transaction = null)
        {
            var request = new ScaDadosGarantiaReclamacaoIdRequest()
            {
                IdGarantia = registro.IdGarantia,
                IdGarantiaReclama = registro.IdGarantiaReclama
            };

            var cadastroAtual = moduloBD.ObterRegistroScaDadosGarantiaReclamacao(request, transaction);

            // A null submitted IdCgarantia, or one equal to the stored value, skips the check. For
            // example, a stored 4 with a submitted 7 triggers validation of 7.
            if (registro.IdCgarantia != null && cadastroAtual.IdCgarantia != registro.IdCgarantia)
                moduloScaConjuntoGarantiaModulo.VerificaCodigoConjuntoGarantiaInativo((int) registro.IdCgarantia, transaction);
            
            // The same rule applies to the manufacturer: a null or unchanged CodFabricante skips
            // VerificarFabricante.
            if (registro.CodFabricante != null && cadastroAtual.CodFabricante != registro.CodFabricante)
                moduloScaCadFabricante.VerificarFabricante((int)registro.CodFabricante);

            // The nature code is compared with no null guard, so any difference triggers
            // validation of the submitted value.
            if (cadastroAtual.CodNaturezaGarantia != registro.CodNaturezaGarantia)
                moduloScaNaturezaGarantia.ValidaCadNaturezaGarantia(registro.CodNaturezaGarantia, transaction);
        }
    }
}
