/*
 * Builds database update scripts as ScriptsModel objects, each pairing a DDL or DML statement with
 * a check string made of an expected number between equals signs followed by a count query. The
 * foreign key, index and primary key builders return two models with the same statement, one
 * marked exclusivo for SQL Server and one for Oracle, whose checks read each engine's own catalog
 * views. The insert helpers return a single model, and all values are placed into the SQL text as
 * given.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Geral
{
    public static partial class ScriptsAtualizacao
    {
        /// <summary>
        /// Count over Oracle's ALL_CONSTRAINTS view, aliased C, with no filter of its own; it ends
        /// with a space.
        /// </summary>
        public static readonly string SelKey = @"SELECT COUNT(1) as C FROM ALL_CONSTRAINTS ";
        /// <summary>
        /// Check expects exactly 1 row in the table matching condicao; the two empty strings and
        /// forcarMaiusculas go to ScriptsModel unchanged.
        /// </summary>
        private static ScriptsModel ScriptInsercaoPadrao(string tabela, string colunas, string valores, string condicao, bool forcarMaiusculas = true)
        {
            return new ScriptsModel($@"INSERT INTO {tabela}({colunas}) VALUES ({valores})", "= 1 = SELECT COUNT(*) FROM " + tabela + " WHERE " + condicao, "", "", forcarMaiusculas);
        }
        private static IEnumerable<ScriptsModel> MontaScriptsChaveEstrangeira(string chave, string tabela, string colunas, string colunaUnica, string tabelaReferencia, string colunasReferencia)
        {
            // Expected count equals the number of comma-separated columns, e.g. "EMPRESA,REVENDA"
            // gives 2; an empty string still gives 1.
            int totalColunas = colunas.Split(',').Length;

            // SQL Server check counts column usages of foreign keys on tabela that reference
            // tabelaReferencia and include colunaUnica, while the Oracle check counts columns of
            // any referential constraint on tabela that includes colunaUnica, not filtering by
            // tabelaReferencia.
            return new List<ScriptsModel>
            {
                new ScriptsModel($@" ALTER TABLE {tabela}
                    ADD CONSTRAINT {chave}
                    FOREIGN KEY({colunas})
                    REFERENCES {tabelaReferencia}({colunasReferencia});",
                    $@"= {totalColunas} = SELECT COUNT(*) FROM INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE WHERE CONSTRAINT_NAME IN (
	                SELECT C.CONSTRAINT_NAME
		                FROM INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE C
                        INNER JOIN INFORMATION_SCHEMA.TABLE_CONSTRAINTS T ON T.CONSTRAINT_NAME = C.CONSTRAINT_NAME
                        INNER JOIN INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS R ON R.CONSTRAINT_NAME = T.CONSTRAINT_NAME
                        INNER JOIN INFORMATION_SCHEMA.TABLE_CONSTRAINTS TR ON TR.CONSTRAINT_NAME = R.UNIQUE_CONSTRAINT_NAME
                        WHERE T.TABLE_NAME = '{tabela}' AND T.CONSTRAINT_TYPE = 'FOREIGN KEY' 
                            AND TR.TABLE_NAME = '{tabelaReferencia}' AND C.COLUMN_NAME = '{colunaUnica}')", exclusivo: "SQLSERVER"),
                new ScriptsModel($@" ALTER TABLE {tabela}
                    ADD CONSTRAINT {chave}
                    FOREIGN KEY({colunas})
                    REFERENCES {tabelaReferencia}({colunasReferencia});",
                    $@"= {totalColunas} = SELECT COUNT(*) FROM 
                    DBA_CONS_COLUMNS
                    WHERE CONSTRAINT_NAME IN (
	                    SELECT A.CONSTRAINT_NAME FROM
	                    DBA_CONS_COLUMNS A
	                    INNER JOIN DBA_CONSTRAINTS C ON C.OWNER = A.OWNER AND C.CONSTRAINT_NAME = A.CONSTRAINT_NAME
	                    WHERE C.CONSTRAINT_TYPE = 'R' AND A.TABLE_NAME = '{tabela}' AND A.COLUMN_NAME = '{colunaUnica}' )", exclusivo: "ORACLE")
            };
        }

        private static IEnumerable<ScriptsModel> MontaScriptsIndice(string indice, string tabela, string colunas)
        {
            // Same count rule as the foreign key builder: "A,B,C" gives an expected 3 index
            // columns.
            int totalColunas = colunas.Split(',').Length;

            // Oracle check filters by both table and index name; SQL Server check filters by index
            // name only.
            return new List<ScriptsModel>
            {
                new ScriptsModel($@"CREATE INDEX {indice} ON {tabela} ({colunas});",
                    $@"= {totalColunas} = SELECT COUNT(1) FROM ALL_IND_COLUMNS WHERE TABLE_NAME = '{tabela}' AND INDEX_NAME = '{indice}'", exclusivo: "ORACLE"),
                new ScriptsModel($@"CREATE INDEX {indice} ON {tabela} ({colunas});", $@"= {totalColunas} = SELECT COUNT(*) FROM SYS.INDEX_COLUMNS IC 
                    INNER JOIN SYS.INDEXES IX ON IX.OBJECT_ID = IC.OBJECT_ID AND IX.INDEX_ID = IC.INDEX_ID
                    WHERE IX.NAME = '{indice}'", exclusivo: "SQLSERVER")
            };
        }

        private static IEnumerable<ScriptsModel> MontaScriptsChavePrimaria(string tabela, string chave, string colunas)
        {
            // Both checks expect one primary key on tabela and do not compare the constraint name
            // chave or its columns.
            return new List<ScriptsModel>()
            {
                new ScriptsModel($@"ALTER TABLE {tabela} ADD CONSTRAINT {chave} PRIMARY KEY({colunas});"
                        , $@"= 1 = SELECT COUNT(1) FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS WHERE TABLE_NAME = '{tabela}' AND CONSTRAINT_TYPE = 'PRIMARY KEY'",exclusivo: "SQLSERVER"),
                new ScriptsModel($@"ALTER TABLE {tabela} ADD CONSTRAINT {chave} PRIMARY KEY({colunas});"
                        , $@"= 1 = SELECT COUNT(1) FROM USER_CONSTRAINTS WHERE TABLE_NAME = '{tabela}' AND CONSTRAINT_TYPE = 'P'",exclusivo: "ORACLE")
            };
        }

        private static ScriptsModel MontaScriptInsercaoUsuarioMenu(int menu, char privilegio, string marcas, string tag)
        {
            // Null or empty marcas adds no filter; otherwise the list becomes an IN clause inside
            // the join condition on GER_REVENDA.
            if (!string.IsNullOrEmpty(marcas))
                marcas = "AND GR.MARCA in (" + marcas + ")";

            // Grants menu with privilegio to each user above 0 of every matching revenda, and NOT
            // EXISTS skips rows already present for that menu, so reruns add nothing; the check
            // string is a tag instead of a count.
            return new ScriptsModel($@" insert into GER_USUARIO_MENU(EMPRESA, REVENDA, USUARIO, MENU, PRIVILEGIO)
                    select GUR.EMPRESA, GUR.REVENDA, GUR.USUARIO, {menu}, '{privilegio}'
                    from GER_USUARIO_REVENDA GUR
                    inner
                    join GER_REVENDA GR on (GR.EMPRESA = GUR.EMPRESA and GR.REVENDA = GUR.REVENDA {marcas})
                    where GUR.USUARIO > 0 AND NOT EXISTS 
                    (SELECT * FROM GER_USUARIO_MENU GUM WHERE GUM.EMPRESA = GUR.EMPRESA AND GUM.REVENDA = GUR.REVENDA AND GUM.USUARIO = GUR.USUARIO AND GUM.MENU = {menu});", "[TAG] = " + tag);
        }
    }
}
