/*
 * Maintains minimum-price rules in PEC_PRECO_MINIMO, each identified by EMPRESA, REVENDA,
 * DEPARTAMENTO, GRUPO_DESCONTO, CLASS_ABC and CLASS_XYZ. It also maintains per-UF percentage
 * overrides in PEC_PRCMINIMO_UF, which repeat those six columns and add UF. Lookup lists come from
 * GER_DEPARTAMENTO and GER_ESTADO. GetListaPecPrecoMinimo and GetPecPRCMinimoUF run through the
 * inherited DbContext with bound parameters. The other methods call Conexao.GetInstance(), some
 * with bound parameters and some with values formatted into the SQL text. Each method issues a
 * single statement and keeps no state between calls.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.DTO.Models.Geral;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// No constructor is declared, so DbContext is whatever BaseModulo's parameterless constructor
    /// provides.
    /// </summary>
    public class PecPrecoMinimoModulo : BaseModulo
    {
        /// <summary>
        /// Retorna Lista de PrecoMinimo
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        public List<PecPrecoMinimoModel> GetListaPecPrecoMinimo(int empresa, int revenda)
        {
            // Column aliases match PecPrecoMinimoModel property names, so each column maps onto
            // the model. Rows for the empresa/revenda pair come back ordered by DEPARTAMENTO.
            var sql = @"select  EMPRESA as Empresa, 
                                    REVENDA as Revenda, 
                                    DEPARTAMENTO as Departamento,
                                    GRUPO_DESCONTO as GrupoDesconto, 
                                    CLASS_ABC as ClassABC, 
                                    CLASS_XYZ as ClassXYZ, 
                                    TIPO_CUSTO as TipoCusto, 
                                    PCT_IMPOSTOS as PCTImpostos, 
                                    PCT_DESPESAS as PCTDespesas,
                                    MARGEM_CONTRIB as MargemContrib, 
                                    FORMULA_PADRAO as FormulaPadrao, 
                                    CONSI_REPOSQTDZERO as ConsiReposQTDZero  from PEC_PRECO_MINIMO where EMPRESA = :empresa and REVENDA = :revenda order by DEPARTAMENTO";
            return DbContext.ObterLista<PecPrecoMinimoModel>(sql, new { empresa, revenda });
        }
        /// <summary>
        /// Pega o Preco Minimo 
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        public PecPrecoMinimoModel GetPecPrecoMinimo(int empresa, int revenda)
        {
            // Uses the same columns and filter as the list query, but the two ints are formatted
            // into the SQL text and a single model is requested. One empresa/revenda pair can hold
            // several rules, one per department, group and class.
            var sql = $@"select  EMPRESA as Empresa, 
                                    REVENDA as Revenda, 
                                    DEPARTAMENTO as Departamento,
                                    GRUPO_DESCONTO as GrupoDesconto, 
                                    CLASS_ABC as ClassABC, 
                                    CLASS_XYZ as ClassXYZ, 
                                    TIPO_CUSTO as TipoCusto, 
                                    PCT_IMPOSTOS as PCTImpostos, 
                                    PCT_DESPESAS as PCTDespesas,
                                    MARGEM_CONTRIB as MargemContrib, 
                                    FORMULA_PADRAO as FormulaPadrao, 
                                    CONSI_REPOSQTDZERO as ConsiReposQTDZero  from PEC_PRECO_MINIMO where EMPRESA = {empresa} and REVENDA = {revenda} order by DEPARTAMENTO";
            return Conexao.GetInstance().Obter<PecPrecoMinimoModel>(sql);
        }
        /// <summary>
        /// Insere Preco Minimo
        /// </summary>
        /// <param name="precoMinimo"></param>
        public void PostPecPrecoMinimo(PecPrecoMinimoModel precoMinimo)
        {
            // Parameter names match PecPrecoMinimoModel properties, so the model itself is the
            // parameter object. All twelve columns, including the six key columns, come from it.
            var sql = @"insert into PEC_PRECO_MINIMO 
                            (EMPRESA, REVENDA, DEPARTAMENTO, GRUPO_DESCONTO, CLASS_ABC, CLASS_XYZ, TIPO_CUSTO, PCT_IMPOSTOS, PCT_DESPESAS, MARGEM_CONTRIB, FORMULA_PADRAO, CONSI_REPOSQTDZERO) values
                            (:Empresa, :Revenda, :Departamento, :GrupoDesconto, :ClassABC, :ClassXYZ, :TipoCusto, :PCTImpostos, :PCTDespesas, :MargemContrib, :FormulaPadrao, :ConsiReposQTDZero)";
            Conexao.GetInstance().Execute(sql, precoMinimo);
        }
        /// <summary>
        /// Update Preco Minimo
        /// </summary>
        /// <param name="precoMinimo"></param>
        /// <param name="departamentoAntigo"></param>
        /// <param name="grupoDescontoAntigo"></param>
        public void PutPecPrecoMinimo(PecPrecoMinimoModel precoMinimo, int departamentoAntigo, string grupoDescontoAntigo, char classABC, char classXYZ)
        {
            // WHERE locates the row by its current key, while SET writes the new key, so a rule
            // can move to another department, group or class. classABC and classXYZ are the old
            // class values, bound as ClassABCAntigo and ClassXYZAntigo; the new values come from
            // the model. For example, moving department 10 to 20 passes a model with Departamento
            // 20 and departamentoAntigo 10. EMPRESA and REVENDA are not changed, and
            // PEC_PRCMINIMO_UF rows are not touched by this statement.
            var sql = @"update PEC_PRECO_MINIMO set  DEPARTAMENTO = :Departamento,
                                                        GRUPO_DESCONTO = :GrupoDesconto, 
                                                        CLASS_ABC = :ClassABC, 
                                                        CLASS_XYZ = :ClassXYZ, 
                                                        TIPO_CUSTO = :TipoCusto, 
                                                        PCT_IMPOSTOS = :PCTImpostos, 
                                                        PCT_DESPESAS = :PCTDespesas,
                                                        MARGEM_CONTRIB = :MargemContrib, 
                                                        FORMULA_PADRAO = :FormulaPadrao, 
                                                        CONSI_REPOSQTDZERO = :ConsiReposQTDZero where EMPRESA = :Empresa and REVENDA = :Revenda and DEPARTAMENTO = :DepartamentoAntigo and GRUPO_DESCONTO = :GrupoDescontoAntigo and CLASS_ABC = :ClassABCAntigo and CLASS_XYZ = :ClassXYZAntigo";
            Conexao.GetInstance().Execute(sql, new
            {
                precoMinimo.Departamento,
                precoMinimo.GrupoDesconto,
                precoMinimo.ClassABC,
                precoMinimo.ClassXYZ,
                precoMinimo.TipoCusto,
                precoMinimo.PCTImpostos,
                precoMinimo.PCTDespesas,
                precoMinimo.MargemContrib,
                precoMinimo.FormulaPadrao,
                precoMinimo.ConsiReposQTDZero,
                precoMinimo.Empresa,
                precoMinimo.Revenda,
                DepartamentoAntigo = departamentoAntigo,
                GrupoDescontoAntigo = grupoDescontoAntigo,
                ClassABCAntigo = classABC,
                ClassXYZAntigo = classXYZ
            });
        }
        /// <summary>
        /// Deleta Preco Minimo
        /// </summary>
        public void DeletePecPrecoMinimo(int Empresa, int Revenda, int Departamento, string GrupoDesconto, char ClassABC, char ClassXYZ)
        {
            // Removes one rule by its full six-column key; only PEC_PRECO_MINIMO is affected.
            var sql = @"delete from PEC_PRECO_MINIMO where EMPRESA = :Empresa and REVENDA = :Revenda and DEPARTAMENTO = :Departamento and GRUPO_DESCONTO = :GrupoDesconto and CLASS_ABC = :ClassABC and CLASS_XYZ = :ClassXYZ";
            Conexao.GetInstance().Execute(sql, new { Empresa, Revenda, Departamento, GrupoDesconto, ClassABC, ClassXYZ });
        }
        /// <summary>
        /// Verifica se já tem a combinacao no Bando 
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, int departamento, string grupoDesconto)
        {
            // Matches on four columns and ignores CLASS_ABC and CLASS_XYZ. A rule with department
            // 5 and group "A" therefore makes VerificaBanco(e, r, 5, "A") true whatever its
            // classes are. Single quotes in grupoDesconto are doubled so the value stays one SQL
            // string literal.
            var sql = $@"select  EMPRESA as Empresa, 
                                    REVENDA as Revenda, 
                                    DEPARTAMENTO as Departamento,
                                    GRUPO_DESCONTO as GrupoDesconto, 
                                    CLASS_ABC as ClassABC, 
                                    CLASS_XYZ as ClassXYZ, 
                                    TIPO_CUSTO as TipoCusto, 
                                    PCT_IMPOSTOS as PCTImpostos, 
                                    PCT_DESPESAS as PCTDespesas,
                                    MARGEM_CONTRIB as MargemContrib, 
                                    FORMULA_PADRAO as FormulaPadrao, 
                                    CONSI_REPOSQTDZERO as ConsiReposQTDZero  from PEC_PRECO_MINIMO where EMPRESA = {empresa} and REVENDA = {revenda} and DEPARTAMENTO = {departamento} and GRUPO_DESCONTO = '{grupoDesconto?.Replace("'", "''")}'";
            var preco = Conexao.GetInstance().Obter<PecPrecoMinimoModel>(sql);
            // Returns true whenever Obter returns any row.
            return (preco != null) ? true : false;
        }

        /// <summary>
        /// Retorna Todos os departamentos
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        public List<GerDepartamentoModel> GetSelecDepartamento(int empresa, int revenda)
        {
            // Returns the departments of the given empresa and revenda, in no set order, through
            // the Departamento and Nome aliases.
            var sql = $@"select 
                            EMPRESA as Empresa, 
                            REVENDA as Revenda, 
                            DEPARTAMENTO as Departamento,
                            NOME as Nome from GER_DEPARTAMENTO where EMPRESA = {empresa} and REVENDA = {revenda}";
            return Conexao.GetInstance().ObterLista<GerDepartamentoModel>(sql);
        }

        /// <summary>
        /// Retorna Preco Minimo ufs
        /// </summary>
        /// <param name="precoMinimo"></param>
        public List<PecPRCMinimoUfModel> GetPecPRCMinimoUF(PecPrecoMinimoModel precoMinimo)
        {
            // Lists the UF overrides of one rule, filtered by the six key columns taken from
            // precoMinimo. The aliases here are PctImpostos and PctDespesas, which differ in case
            // from PCTImpostos and PCTDespesas on PecPrecoMinimoModel.
            var sql = $@"select  EMPRESA as Empresa, 
                                    REVENDA as Revenda, 
                                    DEPARTAMENTO as Departamento,
                                    GRUPO_DESCONTO as GrupoDesconto, 
                                    CLASS_ABC as ClassABC, 
                                    CLASS_XYZ as ClassXYZ, 
                                    UF as Uf, 
                                    PCT_IMPOSTOS as PctImpostos, 
                                    PCT_DESPESAS as PctDespesas, 
                                    MARGEM_CONTRIB as MargemContrib from PEC_PRCMINIMO_UF where EMPRESA = :Empresa and REVENDA = :Revenda 
                                    and DEPARTAMENTO = :Departamento and GRUPO_DESCONTO = :GrupoDesconto and CLASS_ABC = :ClassABC and CLASS_XYZ = :ClassXYZ";
            return DbContext.ObterLista<PecPRCMinimoUfModel>(sql, new
            {
                precoMinimo.Empresa,
                precoMinimo.Revenda,
                precoMinimo.Departamento,
                precoMinimo.GrupoDesconto,
                precoMinimo.ClassABC,
                precoMinimo.ClassXYZ
            });
        }

        /// <summary>
        /// Insere PRC minimo UF
        /// </summary>
        /// <param name="precoMinimoUf"></param>
        public void PostPecPRCMinimoUF(PecPRCMinimoUfModel precoMinimoUf)
        {
            // The UF model is the parameter object, binding six rule key columns, Uf and three
            // percentages by property name. A UF row is linked to its rule only by repeating the
            // rule's key values.
            var sql = $@"insert into PEC_PRCMINIMO_UF 
                            ( EMPRESA , REVENDA , DEPARTAMENTO , GRUPO_DESCONTO , CLASS_ABC , CLASS_XYZ , UF , PCT_IMPOSTOS , PCT_DESPESAS , MARGEM_CONTRIB ) values
                            ( :Empresa , :Revenda , :Departamento , :GrupoDesconto , :ClassABC , :ClassXYZ , :Uf , :PctImpostos , :PctDespesas , :MargemContrib )";
            Conexao.GetInstance().Execute(sql, precoMinimoUf);
        }

        /// <summary>
        /// Exclui PRC Minimo Uf
        /// </summary>
        /// <param name="precoMinimoUf"></param>
        public void DeletePecPRCMinimoUf(PecPRCMinimoUfModel precoMinimoUf)
        {
            // Deletes exactly one UF override, matched by the rule's six key columns plus Uf.
            var sql = @"delete from PEC_PRCMINIMO_UF where EMPRESA = :Empresa and REVENDA = :Revenda 
                                    and DEPARTAMENTO = :Departamento and GRUPO_DESCONTO = :GrupoDesconto and CLASS_ABC = :ClassABC 
                                    and CLASS_XYZ = :ClassXYZ and UF = :Uf";
            Conexao.GetInstance().Execute(sql, precoMinimoUf);
        }
        /// <summary>
        /// Retorna os estados
        /// </summary>
        public List<Estado> GetEstados()
        {
            // Returns all states ordered by UF code, mapped into Estado through the Uf and Nome
            // aliases.
            var sql = @"select UF as Uf, NOME as Nome from GER_ESTADO order by UF";
            return Conexao.GetInstance().ObterLista<Estado>(sql);
        }

    }

    /// <summary>
    /// Holds one GER_ESTADO row as returned by GetEstados: the UF code and the state name.
    /// </summary>
    public class Estado
    {
        public string Uf { get; set; }
        public string Nome { get; set; }
    }
}
