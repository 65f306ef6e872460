/*
 * Lists five consecutive seven-day weeks starting from the week that holds the first day of the
 * given month. Each week carries its ISO 8601 week number and a display label.
 */
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Geral.Modulos
{
    public class SelSemanaModulo : BaseModulo
    {
        public List<SelSemanaModel> VerSemanas(int mes, int ano)
        {
            List<SelSemanaModel> modelsReturn = new List<SelSemanaModel>();

            // Years before 1899 and months outside 1–12 are rejected with code 412 before any date
            // is built.
            if (ano < 1899 || mes < 1 || mes > 12)
                throw new BeltaroException("Ano/Mês inválido!", null, 412);

            DateTime dateFor = new DateTime(ano, mes, 1);

            // Each week ends six days after the start that InicioDaSemana returns, and the next
            // week begins the day after. The ranges are therefore contiguous and Codigo runs from
            // 0 to 4.
            for (int i = 0; i < 5; i++)
            {
                int semanaAno = dateFor.SemanaDoAnoISO8601();
                DateTime dataIni = dateFor.InicioDaSemana(DayOfWeek.Monday);
                DateTime dataFim = dataIni.AddDays(6);

                modelsReturn.Add(new SelSemanaModel
                {
                    Codigo = i,
                    SemanaAno = semanaAno,
                    DataInicial = dataIni,
                    DataFinal = dataFim,
                    Descricao = "De " + dataIni.ToString("dd/MM") + " a " + dataFim.ToString("dd/MM") + " - " + semanaAno.ToString() + " Semana do Ano",
                });

                dateFor = dataFim.AddDays(1);
            }

            return modelsReturn;
        }
    }
}
