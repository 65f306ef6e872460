/*
 * Scheduling helpers: one reads a lead time from a parameter table chosen by brand, the other
 * finds a date by counting calendar entries of type 'N' forward.
 */
using MelveLin.Geral.LayoutArquivos.Utils;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Geral.Modulos
{
    public class CentralAgendamentosModulo : BaseModulo
    {
        public int BuscaLeadTime(int empresa, int revenda, string marca)
        {
            // The table name is interpolated, but it can only be one of these two fixed names;
            // empresa and revenda are bound as parameters.
            string tabela = "SUZ_PARAMETRO";
            if (marca == "MITS")
                tabela = "MIT_PARAMETRO";

            string comandoSql = @$"select LEAD_TIME 
                from {tabela}
                where EMPRESA = :empresa
                  and REVENDA = :revenda ";

            int leadTime = base.DbContext.ObterScalar<int?>(comandoSql, new { empresa, revenda }) ?? 0;
            // A missing or non-positive value gives 1; otherwise one day is added, so a stored 3
            // returns 4.
            if (leadTime <= 0)
                leadTime = 1;
            else
                leadTime = leadTime + 1;

            return leadTime;
        }

        /// <summary>
        /// Walks the calendar returned after data and counts entries whose TipoDaData is 'N'.
        /// Because the counter starts at 1, qtdDias 2 stops at the second such entry and returns
        /// its date, and qtdDias 0 or less returns the first entry's date. A null calendar gives
        /// null.
        /// </summary>
        public DateTime? BrirazoDataUtil(int empresa, int revenda, int qtdDias, DateTime data)
        {
            GerCalendario gCalendario = new GerCalendario();
            List<DtaTipoCalendarioModel> listaDataCalendario = gCalendario.RetornaCalendarioAposData(empresa, revenda, data);
            if (listaDataCalendario == null)
            {
                return null;
            }
            DateTime brirazoDataUtil = listaDataCalendario.First().DtaCalendario;
            int ctrDiasUteis = 1; //Inicia sendo 1 pois a data atual já é dia útil
            int index = 0;
            while (ctrDiasUteis <= qtdDias)
            {
                if (listaDataCalendario[index].TipoDaData == 'N')
                {
                    ctrDiasUteis++;
                    brirazoDataUtil = listaDataCalendario[index].DtaCalendario;
                }
                index++;
            }
            return brirazoDataUtil;
        }
    }
}
