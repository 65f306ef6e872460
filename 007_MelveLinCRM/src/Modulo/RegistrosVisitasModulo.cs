/*
 * Searches the visit log GER_LOG_REGISTRO_VISITA with optional user, date and origin filters, and
 * reverses an exclusion for a contact or a fleet record chosen from that result. The request
 * object supplies both the filter values and the named parameters bound by DbContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;

namespace MelveLin.CRM.Modulo
{
    public class RegistrosVisitasModulo : BaseModulo
    {
        public List<ListaResultadoConsultaRegistrosVisitas> ProcurarRegistrosVisitas(ProcurarRegistrosVisitasRequest request)
        {
            string

                sql = "select GLO.USUARIO Usuario, GLO.ORIGEM Origem, GLO.DESCRICAO Descricao, USU.LOGIN Login, \n" +
                "                    GLO.DTA_REGISTRO DtaRegisto, GLO.CLIENTE Cliente, CLI.NOME Nome, GLO.NRO_CONTATO NroContato, \n" +
                "                    GLO.CHASSI Chassi \n" +
                "\t\t\t\t\tfrom GER_LOG_REGISTRO_VISITA GLO \n" +
                "                    inner join GER_USUARIO USU on (GLO.USUARIO = USU.USUARIO) \n" +
                "                    left join FAT_CLIENTE CLI on (GLO.CLIENTE = CLI.CLIENTE)";
            // With no UsuarioId the clause still opens the WHERE, keeping only rows with a user,
            // so every later filter can start with 'and'.
            sql += !request.UsuarioId.HasValue ? " where GLO.USUARIO is not null" : " where GLO.USUARIO = :UsuarioId";


            if (request.DtaIni.HasValue)
            {
                sql += " and GLO.DTA_REGISTRO >= :DtaIni";
            }


            if (request.DtaFim.HasValue)
            {
                // The end date moves one day forward and is compared with <, so a DtaFim of the
                // 10th at midnight keeps entries up to the end of the 10th; the new value is
                // written back into request, which is also the parameter source.
                request.DtaFim = request.DtaFim.HasValue ? request.DtaFim.Value.AddDays(1) : request.DtaFim;
                sql += " and GLO.DTA_REGISTRO < :DtaFim";
            }


            var listaOrigens = new List<string>();
            if (request.OrigemContato == true)
            {
                listaOrigens.Add("'Contato'");
            }

            if (request.OrigemCliente == true)
            {
                listaOrigens.Add("'Cliente'");
            }

            if (request.OrigemFrota == true)
            {
                listaOrigens.Add("'Frota'");
            }

            // Each origin is added already quoted, so Contato and Frota give
            // in('Contato','Frota'); with no origin ticked the clause is left out and all origins
            // are returned.
            string inList = string.Join(",", listaOrigens.ToArray());


            if (inList.Length > 0)
            {
                sql += " and GLO.ORIGEM in(" + inList + ")";
            }


            var registros = DbContext.ObterLista<ListaResultadoConsultaRegistrosVisitas>(sql, request);
            if (registros.Count == 0)
            {
                // An empty result is raised as status 412 instead of being returned as an empty
                // list.
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", null, 412);
            }

            return registros;

        }

        public string DesfazerExclusao(ListaResultadoConsultaRegistrosVisitas request)
        {

            var sql = "";

            // Only Contato and Frota map to an update; any other origin leaves sql empty, nothing
            // runs and the no-record message is returned.
            if (request.Origem == "Contato")
            {
                sql = "update FAT_CLIENTE_CONTATO " +
                "set EXCLUIDO = 'N' where CLIENTE = :Cliente and NRO_CONTATO = :NroContato";
            }

            else if (request.Origem == "Frota")
            {
                sql = "update OFI_FICHA_SEGUIMENTO " +

                "set EXCLUIDO = 'N' where CHASSI = :Chassi";
            }

            try
            {
                // Success is reported only when Execute reports at least one affected row.
                if (sql != "" && DbContext.Execute(sql, request) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";

            }
            catch (Exception erro)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'GER_LOG_REGISTRO_VISITA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + erro.ToString(), "", null, 412);
            }

        }
    }
}
