/*
 * Reads and writes the link table OFI_ESPECIALIDADE_MECANICO, which holds a NOTA for each mechanic
 * and specialty within an empresa and revenda. All statements use named parameters bound through
 * the DbContext. Each method passes an optional transaction through, so a caller can group several
 * of these calls, such as deleting one mechanic's rows and copying another's, into one unit.
 */
using System.Collections.Generic;
using System.Data;
using Dapper;
using MelveLin.DTO.Models.Oficina.EspecialidadeMecanico;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.FENLEMEXComponentes;

namespace MelveLin.Oficina.Modulo
{
    public class OfiEspecialidadeMecanicoModulo : BaseModulo
    {
        /// <summary>
        /// The context is optional and is handed to BaseModulo as given.
        /// </summary>
        public OfiEspecialidadeMecanicoModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
        }

        public OfiEspecialidadeMecanicoModel ObterEspecialidadeMecanico(int empresa, int revenda, int mecanico, int especialidade, IDbTransaction transaction = null)
        {
            string query = @"SELECT EMPRESA Empresa, 
                                    REVENDA Revenda, 
                                    MECANICO Mecanico, 
                                    ESPECIALIDADE Especialidade, 
                                    NOTA Nota
                               FROM OFI_ESPECIALIDADE_MECANICO
                              WHERE EMPRESA = :empresa 
                                AND REVENDA = :revenda 
                                AND MECANICO = :mecanico 
                                AND ESPECIALIDADE = :especialidade";
            return DbContext.Obter<OfiEspecialidadeMecanicoModel>(query, new { empresa, revenda, mecanico, especialidade }, transaction);
        }

        /// <summary>
        /// The inner join to OFI_ESPECIALIDADE adds the specialty description. A link row with no
        /// matching specialty in the same empresa and revenda is left out of the result.
        /// </summary>
        public IEnumerable<EspecialidadeMecanicoModel> ListarEspecialidadesMecanico(int empresa, int revenda, int mecanico, IDbTransaction transaction = null)
        {
            string query = @"SELECT EM.ESPECIALIDADE Especialidade, 
                                    ESP.DES_ESPECIALIDADE DesEspecialidade, 
                                    EM.NOTA Nota
                               FROM OFI_ESPECIALIDADE_MECANICO EM INNER JOIN OFI_ESPECIALIDADE ESP ON EM.EMPRESA = ESP.EMPRESA AND ESP.REVENDA = EM.REVENDA AND ESP.ESPECIALIDADE = EM.ESPECIALIDADE
                              WHERE EM.EMPRESA = :empresa 
                                AND EM.REVENDA = :revenda 
                                AND EM.MECANICO = :mecanico";
            return DbContext.ObterLista<EspecialidadeMecanicoModel>(query, new { empresa, revenda, mecanico }, transaction);
        }

        /// <summary>
        /// Parameter names match the model's property names, which supply the values.
        /// </summary>
        public void IncluirEspecialidadeMecanico(OfiEspecialidadeMecanicoModel model, IDbTransaction transaction = null)
        {
            string query = @"INSERT INTO OFI_ESPECIALIDADE_MECANICO 
                                        (EMPRESA, REVENDA, MECANICO, ESPECIALIDADE, NOTA) 
                                 VALUES (:Empresa, :Revenda, :Mecanico, :Especialidade, :Nota)";
            DbContext.Execute(query, model, transaction);
        }

        public void ExcluirEspecialidadesMecanico(int empresa, int revenda, int[] mecanicos, IDbTransaction transaction = null)
        {
            string query = @"DELETE FROM OFI_ESPECIALIDADE_MECANICO 
                                  WHERE EMPRESA = :empresa 
                                    AND REVENDA = :revenda 
                                    AND MECANICO IN :mecanicos";
            // Dapper expands the mecanicos array in "IN :mecanicos" into one parameter per
            // element, so the rows of several mechanics are removed in one statement.
            DbContext.Execute(query, new { empresa, revenda, mecanicos }, transaction);
        }

        public void CopiarEspecialidadesMecanico(int empresa, int revenda, int mecanicoOrigem, int mecanicoDestino, IDbTransaction transaction = null)
        {
            // Copies each specialty and grade of the origin mechanic to the destination in a
            // single INSERT ... SELECT. If the origin has no rows, nothing is inserted.
            string query = @"INSERT INTO OFI_ESPECIALIDADE_MECANICO (EMPRESA, REVENDA, MECANICO, ESPECIALIDADE, NOTA) 
                              SELECT EMPRESA, REVENDA, :mecanicoDestino, ESPECIALIDADE, NOTA 
                                FROM OFI_ESPECIALIDADE_MECANICO 
                               WHERE EMPRESA = :empresa
                                 AND REVENDA = :revenda
                                 AND MECANICO = :mecanicoOrigem";
            DbContext.Execute(query, new { empresa, revenda, mecanicoOrigem, mecanicoDestino }, transaction);
        }
    }
}
