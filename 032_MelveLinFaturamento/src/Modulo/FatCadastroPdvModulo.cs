/*
 * Keeps PDV records in FAT_CADASTRO_PDV, identified by company, revenda and ID_PDV, through list,
 * single read, insert, update and delete methods. It also reads a revenda's QR environment setting
 * and reports whether any active PDV exists. Every statement runs through the inherited DbContext
 * with named parameters.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Faturamento.Modulo
{

    /// <summary>
    /// The SELECT aliases are written with nameof, so each column stays tied to its model property
    /// by name.
    /// </summary>
    public class FatCadastroPdvModulo : BaseModulo
    {
        /// <summary>
        /// With ativos false, PDVs of every status are returned; with true, only those whose STATUS
        /// is the text 'active'.
        /// </summary>
        public List<FatCadastroPdvModel> ObterListaPdv(int Empresa, int Revenda, bool ativos = false)
        {
            // The placeholders are also built with nameof, so :Empresa and :Revenda always carry
            // the same names as the anonymous object members bound below.
            string sql = $@"SELECT 
                                 EMPRESA as {nameof(FatCadastroPdvModel.Empresa)},
                                 REVENDA as {nameof(FatCadastroPdvModel.Revenda)},
                                 ID_PDV as {nameof(FatCadastroPdvModel.IdPdv)},
                                 POS_ID as {nameof(FatCadastroPdvModel.PosId)},
                                 POS_DESCRIPTION as {nameof(FatCadastroPdvModel.PosDescription)},
                                 EXTERNAL_CODE as {nameof(FatCadastroPdvModel.ExternalCode)},
                                 DATE_ACTIVE as {nameof(FatCadastroPdvModel.DateActive)},
                                 CHANNEL as {nameof(FatCadastroPdvModel.Channel)},
                                 MESSAGE as {nameof(FatCadastroPdvModel.Message)},
                                 STATUS as {nameof(FatCadastroPdvModel.Status)}
                                 FROM FAT_CADASTRO_PDV
                                 WHERE EMPRESA = :{nameof(Empresa)} 
                                 AND REVENDA = :{nameof(Revenda)}";

            if (ativos)
            {
                sql += " AND STATUS = 'active'";
            }

            return DbContext.ObterLista<FatCadastroPdvModel>(sql, new { Empresa, Revenda });
        }

        /// <summary>
        /// Looks up one PDV by all three key columns; what happens when none matches depends on
        /// DbContext.QueryFirst.
        /// </summary>
        public FatCadastroPdvModel ObterPdv(int Empresa, int Revenda, int IdPdv)
        {
            string sql = $@"SELECT 
                                 EMPRESA as {nameof(FatCadastroPdvModel.Empresa)},
                                 REVENDA as {nameof(FatCadastroPdvModel.Revenda)},
                                 ID_PDV as {nameof(FatCadastroPdvModel.IdPdv)},
                                 POS_ID as {nameof(FatCadastroPdvModel.PosId)},
                                 POS_DESCRIPTION as {nameof(FatCadastroPdvModel.PosDescription)},
                                 EXTERNAL_CODE as {nameof(FatCadastroPdvModel.ExternalCode)},
                                 DATE_ACTIVE as {nameof(FatCadastroPdvModel.DateActive)},
                                 CHANNEL as {nameof(FatCadastroPdvModel.Channel)},
                                 MESSAGE as {nameof(FatCadastroPdvModel.Message)},
                                 STATUS as {nameof(FatCadastroPdvModel.Status)}
                                 FROM FAT_CADASTRO_PDV
                                 WHERE EMPRESA = :{nameof(Empresa)} 
                                 AND REVENDA = :{nameof(Revenda)}
                                 AND ID_PDV = :{nameof(IdPdv)}";

            return DbContext.QueryFirst<FatCadastroPdvModel>(sql, new { Empresa, Revenda, IdPdv });
        }


        /// <summary>
        /// Each placeholder binds to the model property of the same name, so the model must expose
        /// Empresa, Revenda, IdPdv, PosId and the other properties named here.
        /// </summary>
        public void CadastrarPdv(FatCadastroPdvModel fatCadastroPdvModel)
        {
            string sql = @"INSERT INTO FAT_CADASTRO_PDV 
                                        (EMPRESA,
                                         REVENDA,
                                         ID_PDV,
                                         POS_ID,
                                         POS_DESCRIPTION,
                                         EXTERNAL_CODE,
                                         DATE_ACTIVE,
                                         CHANNEL,
                                         MESSAGE,
                                         STATUS)
                                    VALUES
                                        (:Empresa,
                                         :Revenda,
                                         :IdPdv,
                                         :PosId,
                                         :PosDescription,
                                         :ExternalCode,
                                         :DateActive,
                                         :Channel,
                                         :Message,
                                         :Status)";

            DbContext.Execute(sql, fatCadastroPdvModel);
        }

        /// <summary>
        /// The three key columns only locate the row in the WHERE clause. The seven other columns
        /// are all overwritten, including any that the model leaves empty.
        /// </summary>
        public void AtualizarPdv(FatCadastroPdvModel fatCadastroPdvModel)
        {
            string sql = @"UPDATE FAT_CADASTRO_PDV SET POS_ID = :PosId,
                                    POS_DESCRIPTION = :PosDescription,
                                    EXTERNAL_CODE = :ExternalCode,
                                    DATE_ACTIVE = :DateActive, 
                                    CHANNEL = :Channel, 
                                    MESSAGE = :Message, 
                                    STATUS = :Status
                                    WHERE EMPRESA = :Empresa 
                                    AND REVENDA = :Revenda
                                    AND ID_PDV = :IdPdv";

            DbContext.Execute(sql, fatCadastroPdvModel);
        }

        /// <summary>
        /// The key arrives as float values, and the placeholder names come from the parameter names
        /// through nameof.
        /// </summary>
        public void DeletarPdv(float Empresa, float Revenda, float IdPdv)
        {

            string sql = $@"DELETE FROM FAT_CADASTRO_PDV 
                            WHERE
                                EMPRESA = :{nameof(Empresa)} and
                                REVENDA = :{nameof(Revenda)} and
                                ID_PDV = :{nameof(IdPdv)}";

            DbContext.Execute(sql, new { Empresa, Revenda, IdPdv });
        }


        /// <summary>
        /// A revenda whose AMBIENTE_QRLINX is null gives -1, so callers see -1 rather than null for
        /// "not set".
        /// </summary>
        public int BuscaAmbienteRevenda(int Empresa, int Revenda)
        {
            string sql = @"SELECT COALESCE(AMBIENTE_QRLINX, -1) FROM GER_REVENDA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            return DbContext.ExecuteScalar<int>(sql, new { Empresa, Revenda });
        }


        /// <summary>
        /// Counts only PDVs with STATUS 'active' for the company and revenda. A count of 2 gives
        /// true and 0 gives false.
        /// </summary>
        public bool PDVAtivo(int empresa, int revenda)
        {
            string sql = @"SELECT 
	                            COUNT(ID_PDV) 
                            FROM 
	                            FAT_CADASTRO_PDV
                            WHERE 
	                            EMPRESA = :empresa 
                            AND 
	                            REVENDA = :revenda
                            AND 
	                            STATUS = 'active'";

            return DbContext.ExecuteScalar<int>(sql, new { empresa, revenda }) > 0;
        }

    }
}
