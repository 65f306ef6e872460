/*
 * Reads and writes rows of OFI_CAMINHOES_PBT, a code plus description table, through the DbContext
 * inherited from BaseModulo. Get lists every row, and ObterRegistroOfiCaminhoesPbt fetches one row
 * by code. The create, alter and delete methods each run one statement and turn the count that
 * Execute returns into a Portuguese status message. Create, read-one and delete take an optional
 * transaction that is handed straight to DbContext, but alter takes none. Alter and delete wrap
 * any failure in a BeltaroException with the inner exception text appended.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    public class OfiCaminhoesPbtModulo : BaseModulo
    {

        /// <summary>
        /// Chains to the context constructor with null, so choosing a context in that case is left
        /// to BaseModulo.
        /// </summary>
        public OfiCaminhoesPbtModulo() : this(null)
        {
        }

        public OfiCaminhoesPbtModulo(IMelveLinDbContext dbContext) : base (dbContext)
        {
        }

        public List<OfiCaminhoesPbtModel> Get()
        {
            var query = @"select CAMINHOES_PBT as CaminhoesPbt, 
                                  DESCRICAO as DesCaminhoesPbt
                             from OFI_CAMINHOES_PBT";
            return DbContext.ObterLista<OfiCaminhoesPbtModel>(query);
        }

        /// <summary>
        /// The query binds only identificadorRegistro.CaminhoesPbt, so any description on the
        /// passed model is ignored.
        /// </summary>
        public OfiCaminhoesPbtModel ObterRegistroOfiCaminhoesPbt(OfiCaminhoesPbtModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @"SELECT 
						CAMINHOES_PBT CaminhoesPbt,
						DESCRICAO DesCaminhoesPbt
					FROM OFI_CAMINHOES_PBT 
					WHERE 
						CAMINHOES_PBT = :CaminhoesPbt";
            return DbContext.Obter<OfiCaminhoesPbtModel>(query, identificadorRegistro, transaction);
        }

        public string CriaRegistroOfiCaminhoesPbt(OfiCaminhoesPbtModel registro, IDbTransaction transaction = null)
        {
            var query = @"INSERT INTO OFI_CAMINHOES_PBT (
					CAMINHOES_PBT,
					DESCRICAO)
					VALUES (
					:CaminhoesPbt,
					:DesCaminhoesPbt)";

            // Any count above zero is reported as success, and zero gives the "nothing written"
            // message rather than an exception.
            if (DbContext.Execute(query, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary>
        /// originalCaminhoesPbt locates the row and registro supplies the new values, so the key
        /// itself can change: an original of 10 with registro.CaminhoesPbt 12 turns row 10 into
        /// code 12.
        /// </summary>
        public string AlteraRegistroOfiCaminhoesPbt(OfiCaminhoesPbtModel registro, long originalCaminhoesPbt)
        {
            var query = @"UPDATE OFI_CAMINHOES_PBT SET 
						CAMINHOES_PBT = :CaminhoesPbt,
						DESCRICAO = :DesCaminhoesPbt
					WHERE
						CAMINHOES_PBT = :originalCaminhoesPbt";
            try
            {
                // An anonymous object is used because the model has no property to carry the
                // original key for :originalCaminhoesPbt.
                return DbContext.Execute(query, new
                {
                    CaminhoesPbt = registro.CaminhoesPbt,
                    DesCaminhoesPbt = registro.DesCaminhoesPbt,
                    originalCaminhoesPbt = originalCaminhoesPbt
                }) > 0
                    ? "Registro atualizado com sucesso"
                    : "Nenhum registro foi atualizado";
            }
            catch (System.Exception erro)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_CAMINHOES_PBT'. " +
                    "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + erro.ToString(), "");
            }
        }

        public string ExcluiRegistroOfiCaminhoesPbt(long CaminhoesPbt, IDbTransaction transaction = null)
        {
            var query = "DELETE FROM OFI_CAMINHOES_PBT WHERE CAMINHOES_PBT = :CaminhoesPbt";

            try
            {
                // A model is built only to carry the code into the :CaminhoesPbt bind.
                var retRegistros = DbContext.Execute(query, new OfiCaminhoesPbtModel { CaminhoesPbt = CaminhoesPbt }, transaction);
                if (retRegistros > 0)
                {
                    // The returned count goes into the message, so a count of 1 gives "1
                    // registro(s) excluído(s) com sucesso".
                    return retRegistros.ToString() + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (System.Exception erro)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_CAMINHOES_PBT'." + erro.ToString());
            }
        }
    }
}
