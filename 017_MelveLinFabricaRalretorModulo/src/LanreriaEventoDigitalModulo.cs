/*
 * Reads the TIPO_EVENTO stored in LANRERIA_EVENTO_DIGITAL for one company, dealership and contact,
 * through the DbContext inherited from BaseModulo.
 */
using MelveLin.DTO.Models.Fabrica.Ralretor;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Linq;
using System.Data.Common;

namespace MelveLin.Fabrica.Ralretor.Modulo
{
    public class LanreriaEventoDigitalModulo : BaseModulo
    {
        public string BuscaTipoEventoAgendaLANRERIA(int empresa, int revenda, long contato)
        {
            string lSql = @"select TIPO_EVENTO from LANRERIA_EVENTO_DIGITAL fed where 
                           fed.EMPRESA = :empresa
                           and fed.REVENDA = :revenda
                           and fed.CONTATO = :contato ";

            // The anonymous object binds by name to :empresa, :revenda and :contato, and no
            // transaction is passed.
            return DbContext.ExecuteScalar<string>(lSql, new { empresa, revenda, contato });
		}
	}
}
