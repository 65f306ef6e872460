using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Parts registered on a workshop service (OFI_PECA_SERVICO), keyed by company, service and
    /// stock item, with the quantity the service uses.
    /// </summary>
    public class OfiPecaServicoModulo : BaseModulo
    {
        public OfiPecaServicoModulo() : this(null)
        {
        }

        public OfiPecaServicoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// The service's parts with their public code, description and unit. Parts whose item is
        /// missing from PEC_ITEM_ESTOQUE are left out; ValUnitario is not read here.
        /// </summary>
        public List<PecaServicoModel> ListarPecaServico(int empresa, int servico, IDbTransaction transaction = null)
        {
            var sql = @"SELECT OPS.EMPRESA Empresa,
                               OPS.SERVICO Servico,
                               OPS.ITEM_ESTOQUE ItemEstoque,
                               OPS.QUANTIDADE Quantidade,
                               PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                               PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                               PIE.UNIDADE_MEDIDA UnidadeMedida
                          FROM OFI_PECA_SERVICO OPS,
                               PEC_ITEM_ESTOQUE PIE
                         WHERE OPS.EMPRESA = :empresa
                           AND OPS.SERVICO = :servico
                           AND PIE.EMPRESA = OPS.EMPRESA
                           AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE
                         ORDER BY PIE.ITEM_ESTOQUE_PUB";

            return DbContext.ObterLista<PecaServicoModel>(sql, new { empresa, servico }, transaction);
        }

        /// <summary>
        /// The link with the given key, or null.
        /// </summary>
        public OfiPecaServicoModel ObterRegistroOfiPecaServico(OfiPecaServicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = @"SELECT EMPRESA Empresa,
                               SERVICO Servico,
                               ITEM_ESTOQUE ItemEstoque,
                               QUANTIDADE Quantidade
                          FROM OFI_PECA_SERVICO
                         WHERE EMPRESA = :Empresa
                           AND SERVICO = :Servico
                           AND ITEM_ESTOQUE = :ItemEstoque";

            return DbContext.Obter<OfiPecaServicoModel>(sql, new { identificadorRegistro.Empresa, identificadorRegistro.Servico, identificadorRegistro.ItemEstoque }, transaction);
        }

        public void CriaRegistroOfiPecaServico(OfiPecaServicoModel registro, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO OFI_PECA_SERVICO (EMPRESA, SERVICO, ITEM_ESTOQUE, QUANTIDADE)
                        VALUES (:Empresa, :Servico, :ItemEstoque, :Quantidade)";

            DbContext.Execute(sql, new { registro.Empresa, registro.Servico, registro.ItemEstoque, registro.Quantidade }, transaction);
        }

        /// <summary>
        /// Updates the link found by identificadorRegistro; the key columns are set too, so the
        /// part or service can be changed in the same statement.
        /// </summary>
        public void AlteraRegistroOfiPecaServico(OfiPecaServicoModel registro, OfiPecaServicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE OFI_PECA_SERVICO
                           SET EMPRESA = :Empresa,
                               SERVICO = :Servico,
                               ITEM_ESTOQUE = :ItemEstoque,
                               QUANTIDADE = :Quantidade
                         WHERE EMPRESA = :OriginalEmpresa
                           AND SERVICO = :OriginalServico
                           AND ITEM_ESTOQUE = :OriginalItemEstoque";

            DbContext.Execute(sql, new OfiPecaServicoUpdateModel(registro, identificadorRegistro), transaction);
        }

        /// <summary>
        /// Removes the part from the service and says whether a row went.
        /// </summary>
        public string ExcluiRegistroOfiPecaServico(int empresa, int servico, int itemEstoque, IDbTransaction transaction = null)
        {
            var sql = @"DELETE FROM OFI_PECA_SERVICO
                         WHERE EMPRESA = :empresa
                           AND SERVICO = :servico
                           AND ITEM_ESTOQUE = :itemEstoque";

            var linhasAfetadas = DbContext.Execute(sql, new { empresa, servico, itemEstoque }, transaction);

            return linhasAfetadas > 0 ? "Peça excluída do serviço com sucesso." : "Nenhum registro foi excluído.";
        }
    }
}
