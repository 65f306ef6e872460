/*
 * Handles the CRM upkeep of traffic sources, their subtypes and the departments linked to a
 * source; the actual reads and writes go to the Cac*Modulo classes. InicializaTela sets the screen
 * flags from the reseller's brand and parameters. The create and alter methods first look up the
 * target key. If that key is taken, or the record to alter is missing, they throw BeltaroException
 * with status 412. CadastrarOrigemTrafegoDepartamento swaps a source's whole department list
 * inside its own transaction, which it commits or rolls back.
 */
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.CRM;
using System;
using System.Data;
using MelveLin.CRM.Modulo;
using MelveLin.CRM.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Interfaces.Fabrica.Lorneren;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Modulos.CRM.Cadastros
{
    public class ManutencaoOrigemTrafegoModulo : BaseModulo
    {
        /// <summary>
        /// Read only in InicializaTela. Because of the &amp;&amp; there, it is called only after
        /// the brand check has passed.
        /// </summary>
        private readonly IHonParametroModulo honParametroModulo;

        public ManutencaoOrigemTrafegoModulo() : this(null)
        {
        }

        public ManutencaoOrigemTrafegoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Only this constructor sets honParametroModulo; with the other two it stays null, and
        /// InicializaTela then fails for a Lorneren brand.
        /// </summary>
        public ManutencaoOrigemTrafegoModulo(IHonParametroModulo honParametroModulo, IMelveLinDbContext _dbContext = null) : base(_dbContext)
        {
            this.honParametroModulo = honParametroModulo;
        }

        /// <summary>
        /// The brand is fetched once and reused for all three brand flags. CentralTelefonica comes
        /// from a separate parameter and does not depend on the brand.
        /// </summary>
        public InicializaManutencaoOrigemTrafegoModel InicializaTela(int empresa, int revenda)
        {
            string marca = new GerRevendaModulo().ObterMarca(empresa, revenda);

            InicializaManutencaoOrigemTrafegoModel model = new InicializaManutencaoOrigemTrafegoModel()
            {
                CodigoH3S               = CNPMarcas.VerificaMarca(marca, "HOND"),
                MyLorneren                 = CNPMarcas.VerificaMarca(marca, "HOND") && honParametroModulo.EnableUtiliza_MyLorneren(empresa, revenda) == "S",
                ValidacaoSelrozo         = CNPMarcas.VerificaMarca(marca, "TOYO"),
                ValidacaoDrabetix         = CNPMarcas.VerificaMarca(marca, "NISS"),
                CentralTelefonica       = new CacParametroModulo().UtilizaIntegracaoDigitro(empresa, revenda),
            };

            return model;
        }

        /// <summary>
        /// The unique key is Empresa plus OrigemTrafego. The lookup and the insert run on the same
        /// transaction, so a record that is still uncommitted in that transaction counts as
        /// existing.
        /// </summary>
        public string CadastraOrigemTrafego(OrigemTrafegoModel registro, IDbTransaction transaction = null)
        {
            CacOrigemTrafegoModulo modulo = new CacOrigemTrafegoModulo();
            var camposChave = new CacOrigemTrafegoBaseModel()
            {
                Empresa         = registro.Empresa,
                OrigemTrafego   = registro.OrigemTrafego,
            };

            var registroDB = modulo.ObterRegistroCacOrigemTrafego(camposChave, transaction);
            if (registroDB == null)
                return modulo.CriaRegistroCacOrigemTrafego(registro, transaction);
            else
                throw new BeltaroException("Já existe um registro com as informações cadastradas!", null, 412, "");
        }

        /// <summary>
        /// IdentificadorRegistro holds the key as stored now, and NovosDadosRegistro holds the
        /// values to write. The old key must exist, or the method throws "Nenhum registro
        /// encontrado!".
        /// </summary>
        public string AlteraOrigemTrafego(CacOrigemTrafegoEstruturaUpdateModel registro, IDbTransaction transaction = null)
        {
            CacOrigemTrafegoModulo modulo = new CacOrigemTrafegoModulo();

            var registroDBExistente = modulo.ObterRegistroCacOrigemTrafego(registro.IdentificadorRegistro, transaction);

            if (registroDBExistente != null)
            {
                // The collision check runs only when the source code itself changes. Example:
                // keeping source 5 and editing other fields skips the lookup, so the row does not
                // clash with itself. Renaming 5 to 7 while 7 already exists throws 412. A change
                // to Empresa alone does not start this check.
                if (registro.IdentificadorRegistro.OrigemTrafego != registro.NovosDadosRegistro.OrigemTrafego)
                {
                    var chaveModulo = new CacOrigemTrafegoBaseModel()
                    {
                        Empresa = registro.NovosDadosRegistro.Empresa,
                        OrigemTrafego = registro.NovosDadosRegistro.OrigemTrafego
                    };

                    var registroDB = modulo.ObterRegistroCacOrigemTrafego(chaveModulo, transaction);

                    if (registroDB != null)
                        throw new BeltaroException("Já existe um registro com as informações cadastradas!", null, 412, "");

                }

                // Both keys are passed, so the update can find the row by its old key and write
                // the new values, including a new key.
                return modulo.AlteraRegistroCacOrigemTrafego(registro.NovosDadosRegistro, registro.IdentificadorRegistro, transaction);
            }
            else
                throw new BeltaroException("Nenhum registro encontrado!", null, 412, "");
        }

        /// <summary>
        /// Deletes a traffic source; Selrozo resellers may not delete sources whose TipoMidia is LD,
        /// MT or IM.
        /// </summary>
        public string ExcluiOrigemTrafego(int empresa, int revenda, int origemTrafego, IDbTransaction dbTransaction = null)
        {
            CacOrigemTrafegoModulo cacOrigemTrafegoModulo = new CacOrigemTrafegoModulo();
            var registro = new CacOrigemTrafegoBaseModel()
            {
                Empresa         = empresa,
                OrigemTrafego   = origemTrafego
            };

            var regDB = cacOrigemTrafegoModulo.ObterRegistroCacOrigemTrafego(registro);
            // The && means the brand is looked up only when the record exists. When no record is
            // found, the delete below is still called with no brand check.
            if (regDB != null && CNPMarcas.VerificaMarca(new GerRevendaModulo().ObterMarca(empresa, revenda), "TOYO"))
            {
                // These three media types are blocked only for resellers whose brand matches
                // "TOYO". Any other type, or any other brand, goes on to the delete.
                if (regDB.TipoMidia == "LD" || regDB.TipoMidia == "MT" || regDB.TipoMidia == "IM")
                    throw new BeltaroException("Origem de tráfego da montadora Selrozo. Não é permitido excluir!", null, 412, "");
            }

            return cacOrigemTrafegoModulo.ExcluiRegistroCacOrigemTrafego(empresa, origemTrafego, dbTransaction);
        }

        public string CadastraSubtipoTrafego(CacSubtipoTrafegoModel registro, IDbTransaction transaction = null)
        {
            CacSubtipoTrafegoModulo modulo = new CacSubtipoTrafegoModulo();
            // For subtypes the key also includes Subtipo, so one source can hold many subtypes but
            // never the same subtype twice.
            var camposChave = new CacSubtipoTrafegoBaseModel()
            {
                Empresa         = registro.Empresa,
                OrigemTrafego   = registro.OrigemTrafego,
                Subtipo         = registro.Subtipo,
            };

            var registroDB = modulo.ObterRegistroCacSubtipoTrafego(camposChave, transaction);
            if (registroDB == null)
                return modulo.CriaRegistroCacSubtipoTrafego(registro, transaction);
            else
                throw new BeltaroException("Já existe um registro com as informações cadastradas!", null, 412, "");
        }

        public string AlteraSubtipoTrafego(CacSubtipoTrafegoEstruturaUpdateModel registro, IDbTransaction transaction = null)
        {
            CacSubtipoTrafegoModulo modulo = new CacSubtipoTrafegoModulo();

            var registroDBExistente = modulo.ObterRegistroCacSubtipoTrafego(registro.IdentificadorRegistro, transaction);

            if (registroDBExistente != null)
            {
                // The check runs when either part of the source/subtype key changes. Changing only
                // Empresa does not trigger it.
                if (registro.IdentificadorRegistro.OrigemTrafego != registro.NovosDadosRegistro.OrigemTrafego
                    || registro.IdentificadorRegistro.Subtipo != registro.NovosDadosRegistro.Subtipo)
                {
                    var chaveModulo = new CacSubtipoTrafegoBaseModel()
                    {
                        Empresa         = registro.NovosDadosRegistro.Empresa,
                        OrigemTrafego   = registro.NovosDadosRegistro.OrigemTrafego,
                        Subtipo         = registro.NovosDadosRegistro.Subtipo,
                    };

                    var registroDB = modulo.ObterRegistroCacSubtipoTrafego(chaveModulo, transaction);

                    if (registroDB != null)
                        throw new BeltaroException("Já existe um registro com as informações cadastradas!", null, 412, "");

                }

                return modulo.AlteraRegistroCacSubtipoTrafego(registro.NovosDadosRegistro, registro.IdentificadorRegistro, transaction);
            }
            else
                throw new BeltaroException("Nenhum registro encontrado!", null, 412, "");
        }

        /// <summary>
        /// Replaces all department links of one source. The dbTransaction argument is overwritten
        /// by a new transaction from DbContext, so the work never joins a transaction passed in by
        /// the caller. Returns true only after a commit.
        /// </summary>
        public bool CadastrarOrigemTrafegoDepartamento (ListaCacOrigemTrafegoDeptModel filtro, IDbTransaction dbTransaction = null)
        {
            CacOrigemTrafegoDeptModulo cacOrigemTrafegoDeptModulo = new CacOrigemTrafegoDeptModulo(this.DbContext);
            dbTransaction = this.DbContext.IniciaTransacao();

            try
            {
                // All existing links for the company and source are deleted first, so the list
                // below becomes the full new set, not an addition.
                cacOrigemTrafegoDeptModulo.ExcluiRegistroOrigemTrafegoDept(filtro.Empresa, filtro.OrigemTrafego, dbTransaction);

                // A null or empty list skips the inserts. The commit then leaves the source with
                // no department links.
                if (!filtro.ListaDepartamento.IsNullOrEmpty())
                {
                    // The list is comma-separated, and each entry is
                    // "empresa.revenda.departamento". Example: "1.2.30,1.3.40" creates (1,2,30)
                    // and (1,3,40), both under filtro.OrigemTrafego.
                    foreach (string depto in filtro.ListaDepartamento.Split(","))
                    {
                        // Each entry needs at least three numeric parts; otherwise Int32.Parse or
                        // the index throws an exception that is not a BeltaroException.
                        string[] itens = depto.Split(".");

                        var registro = new CacOrigemTrafegoDeptBaseModel()
                        {
                            Empresa = Int32.Parse(itens[0]),
                            Revenda = Int32.Parse(itens[1]),
                            OrigemTrafego = filtro.OrigemTrafego,
                            Departamento = Int32.Parse(itens[2])
                        };

                        cacOrigemTrafegoDeptModulo.CriaRegistroCacOrigemTrafegoDept(registro, dbTransaction);
                    }
                }

                // The commit comes only after the delete and every insert succeed. Any failure
                // before it rolls back the delete as well.
                this.DbContext.FazCommit(dbTransaction);

                return true;
            }
            catch (BeltaroException ex)
            {
                // A BeltaroException is thrown again with the same message and status code after
                // the rollback. Any other exception is rethrown as it is after the rollback.
                this.DbContext.FazRollback(dbTransaction);
                throw new BeltaroException(ex.Message, "", null, ex.GetStatusCode());
            }
            catch (Exception)
            {
                this.DbContext.FazRollback(dbTransaction);
                throw;
            }
        }
    }
}
