/*
 * Inserts one OFI_DAV_OS row linking a service order, by NRO_OS and TIPO_OS, to a DAV_OS value for
 * an empresa, revenda and contato.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    public class OfiDavOsModulo : BaseModulo
    {
        public string CriaRegistroOfiDavOs(OfiDavOsModel registro, IDbTransaction transaction = null)
		{
			string sql = @"INSERT INTO OFI_DAV_OS (
					EMPRESA,
					REVENDA,
					CONTATO,
					NRO_OS,
					TIPO_OS,
					DAV_OS)
					VALUES (
					:Empresa,
					:Revenda,
					:Contato,
					:NroOs,
					:TipoOs,
					:DavOs)";
			
			if(DbContext.Execute(sql, registro, transaction, true, false) > 0)
			{
				return "Registro gravado com sucesso";
			}
			
			// Unlike the other insert methods, zero inserted rows returns a message instead of
			// throwing.
			return "Nenhum registro foi gravado";
			
		}
    }
}
