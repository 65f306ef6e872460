/*
 * Lists the columns of a SQL Server table from the catalog views, giving each column's id, name,
 * type, size, precision, scale and nullability, and echoing the requested table name back in every
 * row.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Modulos
{
    public class GerDbInterpretadorGeracaoCodigoModulo : BaseModulo
    {
        public List<GerDbInterpretadorGeracaoCodigoModel> ListaColunasDaTabela(string nomeTabela)
        {
            // Types are joined on both system and user type ids so that user-defined types resolve
            // to their own row. MAX_LENGTH is in bytes, so nvarchar(50) reports 100 and max types
            // report -1. ChavePrimaria counts the column's entries in index id 1, the clustered
            // index, giving 1 when the column is in its key and 0 otherwise.
            string sql = @"SELECT COL.COLUMN_ID IdColuna,
                            COL.NAME NomeColuna,
                            TYP.NAME NomeTipoDeDados,
                            COL.MAX_LENGTH Tamanho,
                            COL.PRECISION Precisao,
                            COL.SCALE Escala,
                            COL.IS_NULLABLE AceitaNulo,
                            :nomeTabela Tabela,
                            (SELECT COUNT(*) FROM SYS.SYSINDEXKEYS SID WHERE SID.ID = OBJECT_ID(:nomeTabela) AND SID.INDID = 1 AND SID.COLID = COL.COLUMN_ID) ChavePrimaria
                        FROM SYS.COLUMNS COL
                            JOIN SYS.TYPES TYP 
                                ON COL.SYSTEM_TYPE_ID = TYP.SYSTEM_TYPE_ID AND COL.USER_TYPE_ID = TYP.USER_TYPE_ID
                        WHERE OBJECT_ID = OBJECT_ID(:nomeTabela)";

            return DbContext.ObterLista<GerDbInterpretadorGeracaoCodigoModel>(sql, new { nomeTabela });
        }
    }
}
