/*
 * Reads OFI_FICHA_CONVERSAO_ACOMP_ITEM rows, with a WHERE clause built only from the filters the
 * caller supplied.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Linq;
using FichaConversaoAcompItemModel = MelveLin.DTO.Models.Oficina.FichaConversaoAcompItemModel;

namespace MelveLin.Oficina.Modulo
{
    public class OfiFichaConversaoAcompItemModulo : BaseModulo
    {
        public OfiFichaConversaoAcompItemModulo(IMelveLinDbContext dbContext = null)
           : base(dbContext)
        { }

        public IEnumerable<FichaConversaoAcompItemModel.OfiFichaConversaoAcompItemModel> Listar(string chassi = "", int? nroOs = null, string identificador = "")
        {
            // Each supplied filter adds one condition. Empty strings count as absent, but nroOs 0
            // is still a filter, since only null is skipped.
            var where = new List<string>();

            if (!string.IsNullOrEmpty(chassi))
            {
                where.Add(@"CHASSI = :chassi");
            }

            if (nroOs != null)
            {
                where.Add(@"NRO_OS = :nroOs");
            }

            if (!string.IsNullOrEmpty(identificador))
            {
                where.Add(@"IDENTIFICADOR = :identificador");
            }

            // Conditions are joined with AND. With no filters the WHERE is omitted entirely and
            // every row of the table is returned.
            var whereConcatenado = where.Any() ? $" WHERE {string.Join(" AND ", where)}" : string.Empty;

            var sql = @"SELECT EMPRESA Empresa,
                                     REVENDA Revenda,
                                     CHASSI Chassi,
                                     NRO_OS NroOs,
                                     LCTO Lcto,
                                     CODIGO Codigo,
                                     CODIGO_COMPLEMENTO CodigoComplemento,
                                     DESCRICAO Descricao,
                                     IDENTIFICADOR Identificador
                                FROM OFI_FICHA_CONVERSAO_ACOMP_ITEM " + whereConcatenado;

            // All three values are always passed as parameters, even those whose condition was not
            // added to the SQL.
            return this.DbContext.ObterLista<FichaConversaoAcompItemModel.OfiFichaConversaoAcompItemModel>(sql, new
            {
                chassi,
                nroOs,
                identificador
            });
        }
    }
}
