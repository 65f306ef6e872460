/*
 * Orders worked-hours records by start date, earliest first, as a non-generic IComparer; a record
 * with no start date stops the sort with an exception.
 */
using System;
using MelveLin.DTO.Models.Parcerias;

namespace MelveLin.Parcerias.Modulo
{
    public class OrdenaApontamentoHoras : System.Collections.IComparer
    {
        public int Compare(Object x, Object y)
        {
            RetornoIntegracaoAptHorasTrabalhadasSimovaModel i = (RetornoIntegracaoAptHorasTrabalhadasSimovaModel)x;
            RetornoIntegracaoAptHorasTrabalhadasSimovaModel d = (RetornoIntegracaoAptHorasTrabalhadasSimovaModel)y;

            if (!i.DataInicio.HasValue || !d.DataInicio.HasValue)
            {
                throw new Exception("Existe apontamento que não possui data de início.");
            }

            // An earlier x gives a negative result, e.g. 08:00 against 09:30, so the sort is
            // ascending.
            return DateTime.Compare(i.DataInicio.Value, d.DataInicio.Value);
        }
    }
}
