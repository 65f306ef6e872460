/*
 * Groups ScaDadosGarantiaFechamentoResult rows under one Empresa, Revenda and NroOs. Nothing here
 * keeps each row's own Empresa, Revenda and NroOs equal to these.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaFechamentoAgrupadoOsResult
	{
       public int Empresa { get; set; }
        
       public int Revenda { get; set; }

       public int NroOs { get; set; }

        public List<ScaDadosGarantiaFechamentoResult>? ListaRrPorOs { get; set; }
    }
}
