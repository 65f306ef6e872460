/*
 * Links brands from the external parts catalog to local brand codes and can import the whole
 * catalog in one pass. The catalog comes from FraApiService as JSON and is deserialized into
 * FraMarca items. The automatic import then handles each catalog brand in turn: it finds or
 * creates a local GerMarca record, creates or updates a parts group copied from the default group
 * set in the catalog parameters, and links the brand through FraMarcaModulo. All of these writes
 * share one transaction on the DbContext. Listing and unlinking are passed straight to
 * FraMarcaModulo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Tordavo;
using MelveLin.ExceptionManager;
using MelveLin.Tordavo.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Tordavo;
using Marca = MelveLin.DTO.Models.Tordavo.Marca;

namespace MelveLin.Application.Tordavo.Services
{
    public class FraMarcaService : BaseModulo
    {
        private readonly FraMarcaModulo fraMarcaModulo;
        private readonly FraApiService fraApiService;
        private readonly GerMarcaModulo gerMarcaModulo;
        private readonly PecGrupoModulo pecGrupoModulo;
        private readonly FraParametroModulo fraParametroModulo;


        public FraMarcaService() : this(null) { }

        /// <summary>
        /// Every module is built on the same DbContext held by the base class, so the module calls
        /// made by the import run in the context that opened its transaction.
        /// </summary>
        public FraMarcaService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            this.fraApiService = new FraApiService(this.DbContext);
            gerMarcaModulo = new GerMarcaModulo(DbContext);
            pecGrupoModulo = new PecGrupoModulo(DbContext);
            fraMarcaModulo = new FraMarcaModulo(DbContext);
            fraParametroModulo = new FraParametroModulo(DbContext);
        }

        public List<Marca> MarcasNaoVinculadas(IDbTransaction transaction = null)
        {
            return fraMarcaModulo.ObterListaMarcasNaoVinculadas(transaction);
        }

        public MelveLin.Utils.Model.SQLPaginacaoResultado<FraMarcasNaoVinculadasModel> ObterListaMarcasNaoVinculadasPaginado(MelveLin.Utils.Model.SQLPaginacaoRequest<FraMarcasNaoVinculadasFiltroModel, MelveLin.Utils.Model.SQLPaginacaoDadosAdicionaisVazio> filtro)
        {
            return fraMarcaModulo.ObterListaMarcasNaoVinculadasPaginado(filtro);
        }

        public List<FraMarcaVinculada> MarcasVinculadas(IDbTransaction transaction = null)
        {
            return fraMarcaModulo.ObterListaMarcasVinculadas(transaction);
        }

        public MelveLin.Utils.Model.SQLPaginacaoResultado<FraMarcasVinculadasModel> ObterListaMarcasVinculadasPaginado(MelveLin.Utils.Model.SQLPaginacaoRequest<FraMarcasVinculadasFiltroModel, MelveLin.Utils.Model.SQLPaginacaoDadosAdicionaisVazio> filtro)
        {
            return fraMarcaModulo.ObterListaMarcasVinculadasPaginado(filtro);
        }

        /// <summary>
        /// The catalog list is passed in so that callers linking many brands can reuse a single
        /// catalog download. The link is made only when FraMarcaId matches the MarcaId of some
        /// catalog entry; otherwise a BeltaroException naming the id is thrown and nothing is
        /// written.
        /// </summary>
        public String VinculaMarcaCatalogo(FraMarcaVinculaCatalogoRequest fraMarcaVincula, List<FraMarca> listaMarcasTordavo, IDbTransaction transaction = null)
        {
            if (listaMarcasTordavo.Exists(x => x.MarcaId == fraMarcaVincula.FraMarcaId))
            {
                return fraMarcaModulo.VinculaMarcaCatalogo(fraMarcaVincula, transaction);
            }
            else
            {
                throw new BeltaroException("Marca '" + fraMarcaVincula.FraMarcaId + "' não está cadastrada no Catálogo de peças");
            }
        }

        /// <summary>
        /// This overload first downloads the catalog for the request's Empresa and Revenda, so each
        /// call makes one catalog request before the check and link.
        /// </summary>
        public String VinculaMarcaCatalogo(FraMarcaVinculaCatalogoRequest fraMarcaVincula, IDbTransaction transaction = null)
        {
            FraMelveLinMarcaRequest request = new FraMelveLinMarcaRequest()
            {
                Empresa = fraMarcaVincula.Empresa,
                Revenda = fraMarcaVincula.Revenda
            };

            List<FraMarca> listaMarcasCatalogoTordavo = this.ListaMarcasCatalogo(request, transaction);

            return VinculaMarcaCatalogo(fraMarcaVincula, listaMarcasCatalogoTordavo, transaction);
        }

        public String DesVinculaMarcaCatalogo(FraMarcaDesvinculaCatalogoRequest request, IDbTransaction transaction = null)
        {
            return fraMarcaModulo.DesVinculaMarcaCatalogo(request, transaction);
        }

        /// <summary>
        /// The communication parameters for the company and branch select where the request goes. A
        /// separate FraApiService then sends it, and the JSON text it returns is deserialized with
        /// Json.NET into the brand list.
        /// </summary>
        public List<FraMarca> ListaMarcasCatalogo(FraMelveLinMarcaRequest request, IDbTransaction transaction = null)
        {
            FraParametroComunicacao parametrosComunicacaoTordavo = this.fraApiService.ObterParametrosComunicacaoTordavo(request.Empresa, request.Revenda, transaction);
            FraMarcaRequest listaMarcasPath = new FraMarcaRequest(parametrosComunicacaoTordavo);

            FraApiService apiService = new FraApiService();

            var jsonRetornoRequest = apiService.ObterDadosTordavo(parametrosComunicacaoTordavo, listaMarcasPath);
            return JsonConvert.DeserializeObject<List<FraMarca>>(jsonRetornoRequest);
        }

        /// <summary>
        /// The catalog is read before the transaction opens, so an empty catalog throws without any
        /// database work. After that, each brand is inserted or looked up, its group is written and
        /// it is linked, all in one transaction. Any exception rolls back every brand and is
        /// rethrown, so the import is never partly committed. The returned text reports how many
        /// link messages contained "vinculada".
        /// </summary>
        public String ImportaMarcasCatalogoAutomaticamente(FraMelveLinMarcaRequest request)
        {
            int quantidade = 0;
            List<FraMarca> marcasCatalogo = this.ListaMarcasCatalogo(request, null);
            if (marcasCatalogo.Count == 0)
            {
                throw new BeltaroException("Nenhuma marca encontrada no Catálogo Tordavo");
            }

            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                // These are loaded once for the whole loop. The default group supplies the
                // settings copied into every group that is written.
                PecGrupoModelCompleto pecGrupoPadraoCatalogo = ObterPecGrupoPadraoCatalogo(request.Empresa, request.Revenda, transaction);
                List<PecGrupoModel> pecGruposEmpresa = ObterGruposEmpresa(request.Empresa, transaction);

                foreach (FraMarca marcaTordavo in marcasCatalogo)
                {
                    // The returned code may be null when GeraIdMarca finds no free id; it is then
                    // used unchanged for the group and for the link.
                    String marca = InsereMarca(marcaTordavo.MarcaNome.ToUpper(), transaction);
                    AtualizaPecGrupo(marca, marcaTordavo, pecGrupoPadraoCatalogo, pecGruposEmpresa, request.Empresa, transaction);

                    FraMarcaVinculaCatalogoRequest fraMarcaVincula = new FraMarcaVinculaCatalogoRequest()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        FraMarcaId = marcaTordavo.MarcaId,
                        FraMarcaNome = marcaTordavo.MarcaNome,
                        MarcaCod = new List<String>() { marca }
                    };

                    // Each marcaTordavo comes from marcasCatalogo itself, so the catalog check in
                    // the overload is always met here.
                    var retorno = VinculaMarcaCatalogo(fraMarcaVincula, marcasCatalogo, transaction);
                    if (retorno.Contains("vinculada"))
                        quantidade++;
                }
                DbContext.CommitTransaction();

            }
            catch (Exception)
            {
                DbContext.RollbackTransaction();

                throw;
            }
            return "Número de marcas vinculadas: " + quantidade;
        }

        /// <summary>
        /// The name is upper-cased and trimmed before both the lookup and the insert. When the
        /// lookup returns records, the code of the record whose name equals the normalized name
        /// exactly is returned. Otherwise a new id is generated, and a row is inserted only if that
        /// id is non-empty.
        /// </summary>
        public String InsereMarca(String marca, IDbTransaction transaction = null)
        {
            String nomeMarca = marca.ToUpper().Trim();

            GerMarcaModel marcaModel = new GerMarcaModel()
            {
                nomeMarca = nomeMarca
            };

            List<GerMarcaModel> listaMarcaGuiaMontadora = this.gerMarcaModulo.ObterListaGerMarca(marcaModel, transaction);

            if (listaMarcaGuiaMontadora.Count > 0)
            {
                return listaMarcaGuiaMontadora.Find(x => x.nomeMarca == nomeMarca).marca;
            }

            marcaModel.marca = GeraIdMarca(nomeMarca, 4, transaction);
            if (!string.IsNullOrEmpty(marcaModel.marca))
            {
                this.gerMarcaModulo.InsertMarca(marcaModel, transaction);
            }

            return marcaModel.marca;
        }

        /// <summary>
        /// The truncated name is tried first. If it is taken, the loop keeps the first
        /// tamanhoMaximo-1 characters and appends a digit from 0 to 9. With a maximum of 4, a taken
        /// "ZENT" leads to tries of "ZEN0", "ZEN1" and so on up to "ZEN9".
        /// </summary>
        private String? GeraIdMarca(String nomeMarca, int tamanhoMaximo, IDbTransaction transaction)
        {
            // The id is the upper-cased name cut to tamanhoMaximo characters. With the maximum of
            // 4, "TELTARA" gives "VOLK" and "ZENTEMEX" stays "ZENTEMEX".
            String idMarca = (nomeMarca.Length <= tamanhoMaximo ? nomeMarca : nomeMarca.Substring(0, tamanhoMaximo));

            if (this.gerMarcaModulo.ObterRegistroGerMarca(idMarca, transaction) == null)
            {
                return idMarca;
            }
            else
            {
                for (int i = 0; i < 10; i++)
                {
                    // A name shorter than tamanhoMaximo gets no suffix, so each pass checks the
                    // same taken name again.
                    idMarca = (nomeMarca.Length < tamanhoMaximo ? nomeMarca : nomeMarca.Substring(0, tamanhoMaximo - 1) + i);
                    if (this.gerMarcaModulo.ObterRegistroGerMarca(idMarca, transaction) == null)
                    {
                        return idMarca;
                    }
                }
            }
            // When all ten suffixed ids are already taken, no id is returned.
            return null;
        }

        /// <summary>
        /// Only Empresa is set on the filter, so the list holds the company's groups for every
        /// brand.
        /// </summary>
        private List<PecGrupoModel> ObterGruposEmpresa(int empresa, IDbTransaction transaction = null)
        {
            PecGrupoModel pecGrupoFiltro = new PecGrupoModel() { Empresa = empresa };
            return this.pecGrupoModulo.ObterListaPecGrupo(pecGrupoFiltro, transaction);
        }

        /// <summary>
        /// An existing group counts as a match only when both the brand code and the upper-cased
        /// catalog name are equal. A match is updated with the default settings; any other case
        /// inserts a new group.
        /// </summary>
        private void AtualizaPecGrupo(String marca, FraMarca marcaTordavo, PecGrupoModelCompleto pecGrupoPadraoCatalogo, List<PecGrupoModel> pecGruposEmpresa, int empresa, IDbTransaction transaction = null)
        {
            var pecGrupoEncontrado = pecGruposEmpresa.FirstOrDefault(x => x.Marca == marca && x.DesGrupo == marcaTordavo.MarcaNome.ToUpper());

            if (pecGrupoEncontrado == null)
            {
                PecGrupoModel pecGrupoModel = new PecGrupoModel()
                {
                    Marca = marca,
                    Empresa = empresa,
                    DesGrupo = marcaTordavo.MarcaNome.ToUpper()
                };
                InserePecGrupo(pecGrupoModel, pecGrupoPadraoCatalogo, pecGruposEmpresa, transaction);
            }
            else
            {
                AlteraPecGrupo(pecGrupoEncontrado, pecGrupoPadraoCatalogo, transaction);
            }
        }

        private void InserePecGrupo(PecGrupoModel pecGrupoModel, PecGrupoModelCompleto pecGrupoPadraoCatalogo, List<PecGrupoModel> pecGruposEmpresa, IDbTransaction transaction = null)
        {
            // The group number must be set before MontaPecGrupo copies it into the record to
            // insert.
            pecGrupoModel.Grupo = CalculaProximoGrupo(pecGrupoModel.Marca, pecGruposEmpresa);

            var pecGrupo = MontaPecGrupo(pecGrupoModel, pecGrupoPadraoCatalogo);
            this.pecGrupoModulo.CriaRegistroPecGrupo(pecGrupo, transaction);
        }

        /// <summary>
        /// The next number is one above the highest group number already used for this brand, or 1
        /// when the brand has none. Past 999 the first unused number from 1 to 998 is taken
        /// instead. For example, with groups 1, 2, 3 and 1000, the candidate 1001 is too high and 4
        /// is returned. If every number up to 998 is used, the value above 999 is returned.
        /// </summary>
        private int CalculaProximoGrupo(string marca, List<PecGrupoModel> pecGruposEmpresa)
        {
            var pecGruposMarca = pecGruposEmpresa.Where(x => x.Marca == marca);
            int proximoGrupo = pecGruposMarca.Any() ? pecGruposMarca.Max(g => g.Grupo) + 1 : 1;

            int numeroMaximo = 999;
            if (proximoGrupo > numeroMaximo)
            {
                for (int i = 1; i < numeroMaximo; i++)
                {
                    if (!pecGruposMarca.Any(g => g.Grupo == i && g.Marca == marca))
                    {
                        return i;
                    }
                }
            }

            return proximoGrupo;
        }

        /// <summary>
        /// The existing group keeps its brand, number and description; only the settings from the
        /// default group are replaced.
        /// </summary>
        private void AlteraPecGrupo(PecGrupoModel pecGrupoModel, PecGrupoModelCompleto pecGrupoPadraoCatalogo, IDbTransaction transaction = null)
        {
            var pecGrupo = MontaPecGrupo(pecGrupoModel, pecGrupoPadraoCatalogo);
            this.pecGrupoModulo.AlteraRegistroPecGrupo(pecGrupo, transaction);
        }

        /// <summary>
        /// Marca, Grupo and DesGrupo come from the target group. Empresa and every pricing, mask
        /// and edition setting come from the default catalog group.
        /// </summary>
        private PecGruposItensModel MontaPecGrupo(PecGrupoModel pecGrupoModel, PecGrupoModelCompleto pecGrupoPadraoCatalogo)
        {
            return new PecGruposItensModel()
            {
                Marca = pecGrupoModel.Marca,
                Grupo = pecGrupoModel.Grupo,
                Empresa = pecGrupoPadraoCatalogo.Empresa,
                DesGrupo = pecGrupoModel.DesGrupo,
                Modelo = pecGrupoPadraoCatalogo.Modelo,
                ModeloConsumo = pecGrupoPadraoCatalogo.ModeloConsumo,
                PctLucro = pecGrupoPadraoCatalogo.PctLucro,
                IdentificacaoGrupo = pecGrupoPadraoCatalogo.IdentificacaoGrupo,
                MascaraClassificacao = pecGrupoPadraoCatalogo.MascaraClassificacao,
                MascaraEdicao = pecGrupoPadraoCatalogo.MascaraEdicao,
                EdicaoInformada = pecGrupoPadraoCatalogo.EdicaoInformada,
                GrupoDaMontadora = pecGrupoPadraoCatalogo.GrupoDaMontadora,
                PrecoAutomatico = pecGrupoPadraoCatalogo.PrecoAutomatico,
                CalcCustoReposicao = pecGrupoPadraoCatalogo.CalcCustoReposicao,
            };
        }

        private PecGrupoModelCompleto ObterPecGrupoPadraoCatalogo(int empresa, int revenda, IDbTransaction transaction)
        {
            // The parameter row for the company and branch names the default group by brand and
            // group number.
            var parametroTordavo = this.fraParametroModulo.ObterRegistroFraParametro(new FraParametroBaseModel() { Empresa = empresa, Revenda = revenda }, transaction);

            // Both a default brand and a default group number are required, since together they
            // are the key used to load the template group.
            if (parametroTordavo == null || string.IsNullOrEmpty(parametroTordavo.MarcaPadrao) || !parametroTordavo.GrupoPadrao.HasValue)
                throw new BeltaroException($"Marca e/ou Grupo Padrão não cadastrados em Parâmetros Catálogo:  Empresa:{empresa}, Revenda:{revenda}.");

            return this.pecGrupoModulo.ObterRegistroPecGrupo(new PecGrupoBaseModel() { Marca = parametroTordavo.MarcaPadrao, Grupo = parametroTordavo.GrupoPadrao.Value }, transaction);
        }
    }
}
