/*
 * Reads and writes OFI_BOX rows keyed by empresa, revenda and box. The read queries reuse
 * GetSelectString, whose aliases match OfiBoxModel. Post and Put first call
 * ConverterTipoDeBoxEmOrdemDeQuadroSelrozo on the model. VerificaBoxCdt looks up the box for a
 * given mechanic and reports that mechanic's partner.
 */
using System.Data;
using System.Collections.Generic;
using System.Data.Common;

using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;


using MelveLin.DTO.Models.Oficina;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Service bays. Each bay has up to two mechanics and an ordering for the Selrozo board.
    /// </summary>
    public class OfiBoxModulo : BaseModulo
    {
        public OfiBoxModulo() : this(null) { }

        public OfiBoxModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Filters by empresa only, so it returns the boxes of every revenda of that empresa.
        /// </summary>
        public List<OfiBoxModel> Get(int empresa)
        {
            var cmd = GetSelectString() + " WHERE EMPRESA = :empresa";

            return DbContext.ObterLista<OfiBoxModel>(cmd, new { empresa });
        }

        public static string GetSelectString()
        {
            return @"SELECT EMPRESA AS Empresa, REVENDA AS Revenda, BOX AS Box, DESCRICAO AS Descricao, TIPO_BOX AS TipoDeBox, MECANICO1 AS Mecanico1, MECANICO2 AS Mecanico2, ORDEM_QUADRO_SELROZO AS OrdemQuadroSelrozo FROM OFI_BOX";
        }


        /// <summary>
        /// The board order is derived from the bay type before saving, so OrdemQuadroSelrozo always
        /// matches TipoDeBox on insert.
        /// </summary>
        public void Post(OfiBoxModel model)
        {
            model.ConverterTipoDeBoxEmOrdemDeQuadroSelrozo();

            string cmd = @"INSERT INTO OFI_BOX
                    (EMPRESA, REVENDA, BOX, DESCRICAO, TIPO_BOX, MECANICO1, MECANICO2, ORDEM_QUADRO_SELROZO)
                    VALUES
                    (:Empresa, :Revenda, :Box, :Descricao, :TipoDeBox, :Mecanico1, :Mecanico2, :OrdemQuadroSelrozo)";

            DbContext.Execute(cmd, model);
        }

        /// <summary>
        /// The key columns can change too. The WHERE clause finds the row by the old empresa,
        /// revenda and box, while SET writes the new values, including the board order recomputed
        /// from TipoDeBox.
        /// </summary>
        public void Put(OfiBoxModel model, int empresaAntiga, int revendaAntiga, int boxAntiga)
        {
            model.ConverterTipoDeBoxEmOrdemDeQuadroSelrozo();

            string cmd = @"UPDATE OFI_BOX SET 
                        EMPRESA = :Empresa,
                        REVENDA = :Revenda,
                        BOX = :Box,
                        DESCRICAO = :Descricao,
                        TIPO_BOX = :TipoDeBox,
                        MECANICO1 = :Mecanico1,
                        MECANICO2 = :Mecanico2,
                        ORDEM_QUADRO_SELROZO = :OrdemQuadroSelrozo
                        WHERE
                        EMPRESA = :empresaAntiga AND REVENDA = :revendaAntiga AND BOX = :boxAntiga";

            DbContext.Execute(cmd, new
            {
                model.Empresa,
                model.Revenda,
                model.Box,
                model.Descricao,
                model.TipoDeBox,
                model.Mecanico1,
                model.Mecanico2,
                model.OrdemQuadroSelrozo,
                empresaAntiga,
                revendaAntiga,
                boxAntiga
            });
        }

        public void Delete(int empresa, int revenda, int box)
        {
            string delete = "DELETE FROM OFI_BOX WHERE EMPRESA = :empresa AND REVENDA = :revenda AND BOX = :box ";

            DbContext.Execute(delete, new { empresa, revenda, box });
        }

        /// <summary>
        /// Reads the whole row only to test whether one exists for the key.
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, int box)
        {
            string delete = GetSelectString() + " WHERE EMPRESA = :empresa AND REVENDA = :revenda AND BOX = :box";

            return DbContext.Obter<OfiBoxModel>(delete, new { empresa, revenda, box }) != null;
        }
        /// <summary>
        /// Returns the box type and, in Mecanico1, the other mechanic of the box that holds the
        /// given one. With MECANICO1 = 10 and MECANICO2 = 20, asking for 20 returns 10 and asking
        /// for 10 returns 20, which may be null when the box has only one mechanic.
        /// </summary>
        public OfiBoxModel VerificaBoxCdt(int Empresa, int Revenda, int Mecanico, IDbTransaction dbTransaction = null)
        {
            var cmd = @" SELECT TIPO_BOX TipoDeBox,
                                 CASE MECANICO1
                                    WHEN :Mecanico THEN MECANICO2 
                                    ELSE MECANICO1
                                 END Mecanico1
                          FROM OFI_BOX  
                          WHERE (MECANICO1 = :Mecanico OR MECANICO2 = :Mecanico)
                            AND EMPRESA = :Empresa
                            AND REVENDA = :Revenda ";

            return DbContext.Obter<OfiBoxModel>(cmd, new { Empresa, Revenda, Mecanico }, dbTransaction);
        }
    }
}
