/*
 * Creates, reads and updates simplified part items and prepares their tax defaults. Creating an
 * item calls the stock module to insert it and get its code. That code is then linked to itself in
 * a relation record for the company, and a minimum-balance record is written for the company and
 * reseller. The three helper modules are built from this module's DbContext, and the optional
 * transaction is passed to every write so they can commit or roll back together. Tax defaults come
 * from the matching NCM classification, choosing import or national rates by the part's origin.
 */
using Dapper;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public class PecCadastroItemSimplificadoModulo : BaseModulo
    {
        private PecItemRelacaoModulo pecItemRelacao;
        private PecItemRevendaModulo pecItemRevenda;
        public PecItemEstoqueModulo itemEstoqueModulo;

        /// <summary>
        /// Passes null to the context constructor, so the helpers are built from whatever DbContext
        /// the base exposes after receiving null.
        /// </summary>
        public PecCadastroItemSimplificadoModulo() : this(null) { }
        public PecCadastroItemSimplificadoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Each helper gets the same DbContext, so all writes in IncluiRegistroItemSimplificado
            // go through one shared context.
            pecItemRelacao = new PecItemRelacaoModulo(DbContext);
            pecItemRevenda = new PecItemRevendaModulo(DbContext);
            itemEstoqueModulo = new PecItemEstoqueModulo(DbContext);
        }

        public PecPecaImpostoModel CarregaValoresNcm(PecClassFiscalBaseModel classeFiscal)
        {
            // Loads the whole fiscal classification list through a new PecClassFiscalModulo that
            // does not use this module's context, then filters in memory. The first entry matching
            // both Classificacao and CodSegmentoNcm is used.
            var ncm = new PecClassFiscalModulo().ObterListaPecClassFiscal()
                                                .Where(p => p.Classificacao == classeFiscal.Classificacao && p.CodSegmentoNcm == classeFiscal.CodSegmentoNcm)
                                                .FirstOrDefault();

            // With no matching classification, an empty tax model with default values is returned
            // instead of null.
            if (ncm != null)
            {
                // Only an origin of "I" selects the import bases and rates; any other value,
                // including null, takes the national PIS/COFINS bases and national IPI and zeroes
                // the import-only fields. Example: origin "N" with a null AliqIpiNac gives
                // AliquotaIpi 0 and AliqPisImp 0.
                var pecaImposto = new PecPecaImpostoModel
                {
                    Cest = ncm.Cest,
                    BasePis = (classeFiscal.OrigemPeca == "I") ? ncm.BasePisImp : ncm.BasePisNac,
                    BaseCofins = (classeFiscal.OrigemPeca == "I") ? ncm.BaseCofinsImp : ncm.BaseCofinsNac,
                    AliqPisImp = (classeFiscal.OrigemPeca == "I") ? ncm.AliqPisImp : 0.0m,
                    AliqCofinsImp = (classeFiscal.OrigemPeca == "I") ? ncm.AliqCofinsImp : 0.0m,
                    ImpostoImportacao = (classeFiscal.OrigemPeca == "I") ? ncm.ImpostoImportacao : 0.0m,
                    AliqMajoracaoCofins = (classeFiscal.OrigemPeca == "I") ? ncm.AliqMajoracaoCofins : 0.0m,
                    AliquotaIpi = (classeFiscal.OrigemPeca == "I") ? ncm.AliqIpiImp.GetValueOrDefault(0.0m) : ncm.AliqIpiNac.GetValueOrDefault(0.0m)
                };
                return pecaImposto;
            }

            return new PecPecaImpostoModel();
        }

        /// <summary>
        /// Returns a blank form with nested objects already created, so callers can set fields
        /// without null checks. Taxes are read-only when PermissaoFuncao denies function 377 to the
        /// user.
        /// </summary>
        public PecCadastroItemSimplificadoModel PreCadastroItemSimplificado(int Usuario)
        {
            return new PecCadastroItemSimplificadoModel
            {
                Identificador = new PecCadastroItemSimplificadoBaseModel()
                {
                    IdentificadorBase = new IdentificadorBaseAtendimentoModel(),
                },
                InformacoesNcm = new PecInformacoesNcmModel
                {
                    Impostos = new PecPecaImpostoModel(),
                    ImpostosApenasLeitura = !(new FuncoesGerais().PermissaoFuncao(Usuario, 377, null))
                }
            };
        }

        public int IncluiRegistroItemSimplificado(PecCadastroItemSimplificadoModel Item, IDbTransaction transaction = null)
        {
            try
            {
                // The stock module inserts the item and returns its code, which is used below as
                // both the public item and the stock item.
                var ItemCodigo = itemEstoqueModulo.IncluiRegistroItemSimplificado(Item, transaction);

                var itemRelacao = new PecItemRelacaoModel()
                {
                    Empresa = Item.Identificador.IdentificadorBase.Empresa,
                    ItemPublico = ItemCodigo,
                    ItemEstoque = ItemCodigo,
                };
                // The relation is inserted only when none exists for this company and code, so no
                // duplicate relation row is written.
                if (pecItemRelacao.ObterRegistroPecItemRelacao(itemRelacao, transaction) == null)
                {
                    pecItemRelacao.CriaRegistroPecItemRelacao(itemRelacao, transaction);
                }

                // A null SaldoMinimo is stored as 0.
                pecItemRevenda.CriaNovoRegistroSaldoMinimo(Item.Identificador.IdentificadorBase.Empresa, Item.Identificador.IdentificadorBase.Revenda, ItemCodigo, Item.SaldoMinimo.GetValueOrDefault(0), transaction);

                return ItemCodigo;
            }
            catch (System.Exception exception) when (!(exception is BeltaroException))
            {
                // Any failure other than a BeltaroException is wrapped with status 500;
                // BeltaroExceptions pass through unchanged.
                throw new BeltaroException(exception, exception.Message, exception.ToString(), new System.Diagnostics.StackTrace(true), 500, "", null);
            }
        }
        /// <summary>
        /// The update and the read methods below hand the work straight to the stock module.
        /// </summary>
        public string AlteraRegistroItemSimplificado(PecCadastroItemSimplificadoModel Item)
        {
            return itemEstoqueModulo.AlteraRegistroItemSimplificado(Item);
        }
        public PecCadastroItemSimplificadoModel ObtemRegistroItemSimplificado(FiltroItemModel Filtro)
        {
            return itemEstoqueModulo.ObterPecCadastroItemSimplificado(Filtro);
        }
        public List<PecCadastroItemSimplificadoModel> ObtemListaRegistroItemSimplificado(FiltroItemModel Filtro)
        {
            return itemEstoqueModulo.ObterListaPecCadastroItemSimplificado(Filtro);
        }

        public string BuscaGrupoDesconto(int Empresa, int Categoria)
        {
            return itemEstoqueModulo.BuscaGrupoDesconto(Empresa, Categoria);
        }
    }
}
