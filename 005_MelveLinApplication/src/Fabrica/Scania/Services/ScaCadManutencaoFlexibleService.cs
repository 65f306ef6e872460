/*
 * Service layer over the flexible-maintenance data module, offering reads, inserts, updates, a
 * selection grid and status checks. Records can be fetched by id through the public overload or by
 * code through a private overload, and the two VerificaManutencaoFlexible overloads use one path
 * each. Two create paths exist. One rejects duplicate codes with an exception. The other inserts
 * an active record only when the code is not yet present and otherwise returns quietly. An
 * optional transaction is passed to every module call, so lookups and inserts can share the
 * caller's transaction.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Data;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaCadManutencaoFlexibleService : BaseModulo
    {
        private readonly ScaCadManutencaoFlexibleModulo bdModulo;
        /// <summary>
        /// Selection options read from the filter instance passed to SelRegistroManutencaoFlexible.
        /// </summary>
        public string Selecionados { get; set; }
        public bool MultiplaEscolha { get; set; }

        public ScaCadManutencaoFlexibleService() : this(null) { }

        public ScaCadManutencaoFlexibleService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Uses the base's DbContext property, so a null argument leaves the choice of context
            // to BaseModulo.
            bdModulo = new ScaCadManutencaoFlexibleModulo(DbContext);
        }

        public List<ScaCadManutencaoFlexibleModel> ObterListaScaCadManutencaoFlexible(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaCadManutencaoFlexible(transaction);
        }

        public ScaCadManutencaoFlexibleModel ObterRegistroScaCadManutencaoFlexible(ScaCadManutencaoFlexibleBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaCadManutencaoFlexible(identificadorRegistro, transaction);
        }

        /// <summary>
        /// Overload keyed by a code model instead of an id; the argument type selects it, which is
        /// how the string VerificaManutencaoFlexible reaches a code-based lookup.
        /// </summary>
        private ScaCadManutencaoFlexibleModel ObterRegistroScaCadManutencaoFlexible(ScaCadManutencaoFlexibleCodModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaCadManutencaoFlexible(identificadorRegistro, transaction);
        }

        public int ObterIdManutencao(string codManutencao, IDbTransaction transaction = null)
        {
            return bdModulo.ObterIdManutencao(codManutencao, transaction);
        }

        public string CriaRegistroScaCadManutencaoFlexible(ScaCadManutencaoFlexibleModel registro, IDbTransaction transaction = null)
        {
            // Throws before the insert when the code already exists, so duplicates never reach the
            // module.
            ValidaCodigoManutencaoFlexible(registro.CodManutencao, transaction);
            return bdModulo.CriaRegistroScaCadManutencaoFlexible(registro, transaction);
        }

        /// <summary>
        /// Inserts only when the code lookup comes back empty, building an active ('A') record with
        /// IdManutencao 0 and no inactivation date from the given code and description.
        /// </summary>
        public string CriaRegistroScaCadManutencaoFlexibleAutomatico(string codManutencaoFlexible, string descricaoFlexible, IDbTransaction transaction = null)
        {
            if (string.IsNullOrEmpty(bdModulo.PesquisaCodManutencaoFlexible(codManutencaoFlexible,transaction)))
            {
                ScaCadManutencaoFlexibleModel novoRegistroManutencao = new()
                {
                    IdManutencao = 0,
                    CodManutencao = codManutencaoFlexible,
                    Descricao = descricaoFlexible,
                    DtaInativacao = null,
                    Situacao = 'A'
                };
                return bdModulo.CriaRegistroScaCadManutencaoFlexible(novoRegistroManutencao, transaction);
            }

            // An empty string means the code was already present and no insert happened, which
            // lets callers run this repeatedly for the same code without an error.
            return "";
        }

        public string AlteraRegistroScaCadManutencaoFlexible(ScaCadManutencaoFlexibleModel registro, ScaCadManutencaoFlexibleBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaCadManutencaoFlexible(registro, identificadorRegistro, transaction);
        }

        public object SelRegistroManutencaoFlexible(ScaCadManutencaoFlexibleService filtro)
        {
            // Same selector setup as the other catalogue services; the return type is object even
            // though a SelRegistro is built.
            SelRegistro selRegistro = new()
            {
                Colunas = new string[] { "Cod Manutenção", "Descrição", "Situação" },
                fCampoChave = "Cod Manutenção",
                fCampoDescricao = "Descrição",
                fChaveTipoString = true,
                fSeparadorRegistro = ",",
                fCommandText = bdModulo.SelRegistroManutencaoFlexible(),
                fIndice = 0,
                fMultiplaEscolha = filtro.MultiplaEscolha,
                fSelecionados = filtro.Selecionados
            };
            selRegistro.execute();
            return selRegistro;
        }

        private void ValidaCodigoManutencaoFlexible(string codManutencaoFlexible, IDbTransaction transaction = null)
        {
            // Any non-empty lookup result is treated as an existing code and aborts with code 412.
            if (!string.IsNullOrEmpty(bdModulo.PesquisaCodManutencaoFlexible(codManutencaoFlexible, transaction)))
            {
                throw new BeltaroException("Código de manutenção flexible já cadastrado, verificar código", null, 412);
            }
        }

        public void VerificaManutencaoFlexible(int idManutencao, IDbTransaction transaction = null)
        {
            ScaCadManutencaoFlexibleBaseModel idRegistro = new() { IdManutencao = idManutencao };
            ScaCadManutencaoFlexibleModel cadManFlex = ObterRegistroScaCadManutencaoFlexible(idRegistro, transaction);
            // Reads Situacao from the record loaded by id without a null check.
            if (cadManFlex.Situacao == 'I')
            {
                throw new BeltaroException("Tipo de manutenção flexible está inativo. Favor verificar o código", null, 412);
            }
        }

        public void VerificaManutencaoFlexible(string codManutencao, IDbTransaction transaction = null)
        {
            // A null or empty code skips the lookup entirely, so the check is optional for
            // callers.
            if (!string.IsNullOrEmpty(codManutencao))
            {
                ScaCadManutencaoFlexibleCodModel codRegistro = new()
                {
                    CodManutencao = codManutencao
                };
                ScaCadManutencaoFlexibleModel cadManFlex = ObterRegistroScaCadManutencaoFlexible(codRegistro, transaction);
                // With the null-conditional, a missing record compares as not 'I', so an unknown
                // code passes and only a found inactive record throws.
                if (cadManFlex?.Situacao == 'I')
                {
                    throw new BeltaroException("Tipo de manutenção flexible está inativo. Favor verificar o código", null, 412);
                }
            }
        }

    }
}
