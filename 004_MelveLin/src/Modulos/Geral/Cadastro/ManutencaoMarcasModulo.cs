/*
 * Maintains brand records in GER_MARCA: listing, reading and storing a brand's logo, and
 * inserting, updating and deleting brands. PostMarcas, PutMarcas and PutLogoMarca go through
 * DbContext with :name placeholders bound from an anonymous object. The lookups and DeleteMarcas
 * build their filter text and run it through FuncoesGerais or Conexao. MARCA is the key that every
 * single-row method filters on.
 */
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Modulos.Geral.Cadastro
{
    public class ManutencaoMarcasModulo : BaseModulo
    {
        FuncoesGerais funcoes = new FuncoesGerais();

        /// <summary>
        /// Metodo responsável por retornar um dataset com a lista Marcas.
        /// </summary>
        /// <returns>DataSet</returns>
        public DataSet GetMarcas()
        {
            // Only rows with a MARCA are listed, ordered by MARCA. No empresa or revenda filter is
            // applied, so every caller gets the same list.
            return funcoes.BuscaParametros(new string[] { "MARCA", "NOME_MARCA", "MARCA_SIGA", "MARCA_WEBMOTORS",
                "SISTEMATICA", "CODIGO_ESTOQUEVEIC_MMC", "ID_MARCA_H3S", "INATIVA", "CODIGO_ABRAC", "COD_MARCA_RALRETOR" }, "GER_MARCA",
                new string[] { "MARCA IS NOT NULL order by MARCA" });
        }

        public DataSet GetLogoMarca(string Marca)
        {
            // Single quotes in the brand are doubled so the value stays one string literal, e.g.
            // A'B becomes 'A''B'. A null Marca gives MARCA ='' through the ?. operator instead of
            // throwing.
            return funcoes.BuscaParametros(new string[] { "LOGO_MARCA" }, "GER_MARCA",
                new string[] { " MARCA ='" + Marca?.Replace("'", "''") + "'" });
        }

        public void PutLogoMarca(string Path, string Marca)
        {
            // Path must hold Base64 text, which is decoded into the bytes stored in LOGO_MARCA.
            // Text that is not valid Base64 throws FormatException before the update runs.
            var retornoMetodo = System.Convert.FromBase64String(Path);
            string strUpdate = @"   update GER_MARCA 
                                    set LOGO_MARCA = :logoMarca 
                                    where MARCA = :Marca";

            // The byte array is bound to :logoMarca; if no row has this MARCA, nothing is updated.
            DbContext.Execute(strUpdate, new { logoMarca = retornoMetodo, Marca = Marca } );
        }

        /// <summary>
        /// Metodo responsável por inserir uma marca na base de dados.
        /// </summary>
        /// <param name="marca">Marca</param>
        /// <param name="nomeMarca">Nome</param>
        /// <param name="marcaSiga">Marca Siga</param>
        /// <param name="marcaWebmotors">Marca Webmotors</param>
        /// <param name="sistematica">Sistemática</param>
        /// <param name="codigoEstoqueveicMMC">CÓD. ESTOQUEVEIC MMC</param>
        /// <param name="idMarcaH3S">ID Marca H3S</param>
        /// <param name="inativa">Inativa</param>
        /// <param name="codigoAbrac">ABRAC</param>
        /// <param name="codMarcaRalretor">Cód.Marca Ralretor</param>
        public void PostMarcas(object marca, object nomeMarca, object marcaSiga, object marcaWebmotors,
            object sistematica, object codigoEstoqueveicMMC, object idMarcaH3S, object inativa,
            object codigoAbrac, object codMarcaRalretor)
        {
            string sql = "insert into GER_MARCA" +
                "(MARCA, NOME_MARCA, MARCA_SIGA, MARCA_WEBMOTORS, SISTEMATICA," +
                "CODIGO_ESTOQUEVEIC_MMC,ID_MARCA_H3S, INATIVA, CODIGO_ABRAC, COD_MARCA_RALRETOR) values (:marca," +
                ":nomeMarca,:marcaSiga,:marcaWebmotors,:sistematica,:codigoEstoqueveicMMC,:idMarcaH3S,:inativa," +
                ":codigoAbrac,:codMarcaRalretor)";
            // The anonymous object's property names come from the parameter names, so they line up
            // with the :placeholders; renaming a parameter would break the binding.
            DbContext.Execute(sql, new
            {
                marca, nomeMarca, marcaSiga, marcaWebmotors, sistematica, codigoEstoqueveicMMC, idMarcaH3S, inativa, codigoAbrac, codMarcaRalretor
            });
        }

        /// <summary>
        /// Metodo responsável por atualizar uma marca na base de dados.
        /// </summary>
        /// <param name="marca">Marca</param>
        /// <param name="nomeMarca">Nome</param>
        /// <param name="marcaSiga">Marca Siga</param>
        /// <param name="marcaWebmotors">Marca Webmotors</param>
        /// <param name="sistematica">Sistemática</param>
        /// <param name="codigoEstoqueveicMMC">CÓD. ESTOQUEVEIC MMC</param>
        /// <param name="idMarcaH3S">ID Marca H3S</param>
        /// <param name="inativa">Inativa</param>
        /// <param name="codigoAbrac">ABRAC</param>
        /// <param name="codMarcaRalretor">Cód.Marca Ralretor</param>
        public void PutMarcas(object marca, object nomeMarca, object marcaSiga, object marcaWebmotors,
            object sistematica, object codigoEstoqueveicMMC, object idMarcaH3S, object inativa,
            object codigoAbrac, object codMarcaRalretor)
        {
            // MARCA appears only in the where clause, so this cannot change a brand's code, only
            // its other nine columns.
            string sql = "update GER_MARCA set NOME_MARCA =:nomeMarca,MARCA_SIGA =:marcaSiga,MARCA_WEBMOTORS =:marcaWebmotors,SISTEMATICA =:sistematica,CODIGO_ESTOQUEVEIC_MMC =:codigoEstoqueveicMMC,ID_MARCA_H3S =:idMarcaH3S,INATIVA =:inativa"
                + ",CODIGO_ABRAC =:codigoAbrac,COD_MARCA_RALRETOR =:codMarcaRalretor where MARCA =:marca";
            DbContext.Execute(sql, new
            {
                marca, nomeMarca, marcaSiga, marcaWebmotors, sistematica, codigoEstoqueveicMMC, idMarcaH3S, inativa, codigoAbrac, codMarcaRalretor
            });
        }

        /// <summary>
        /// Metodo responsável por excluir uma Marca da base de dados.
        /// </summary>
        /// <param name="Marca">Marca</param>
        public void DeleteMarcas(string Marca)
        {
            // Quotes are doubled as in GetLogoMarca. A null Marca throws NullReferenceException at
            // ToString.
            string sql = "delete from GER_MARCA where MARCA = '" + Marca.ToString().Replace("'", "''") + "'";
            MelveLin.Utils.Conexao.GetInstance().ManipulasiData(sql);
        }
    }
}
