/*
 * Reads every area of operation, code and description, from RENNOTIA_AREA_ATUACAO.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Areas of operation offered on the CIG (COD_AREA_ATUACAO of RENNOTIA_CIG).
    /// </summary>
    public class RennotiaAreaAtuacaoModulo : BaseModulo
    {
        public RennotiaAreaAtuacaoModulo() : this(null) { }

        public RennotiaAreaAtuacaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// There is no filter by empresa or revenda, and rows come sorted by description, not by
        /// code.
        /// </summary>
        public List<RennotiaAreaAtuacaoModel> ObterListaAreaAtuacao()
        {
            string sql = @"SELECT
	                            AREA Area,
	                            DES_AREA DesArea
                            FROM
	                            RENNOTIA_AREA_ATUACAO
                            ORDER BY
	                            DES_AREA";
            return DbContext.ObterLista<RennotiaAreaAtuacaoModel>(sql);
        }
    }
}
