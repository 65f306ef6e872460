/*
 * One performed-service line per NroOs and NroLancamento, with a long service code and the
 * mechanic's name.
 */
using System;

namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.Consulta
{
    public class ListarServicosRealizadosResponse
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public Int64 Servico { get; set; }
        public string Maodeobra { get; set; }
        public string DesResumida { get; set; }
        /// <summary>
        /// Double, so the quantity may be fractional.
        /// </summary>
        public Double Quantidade { get; set; }
        public string NomeMecanico { get; set; }
        public DateTime DtaEmissao { get; set; }
    }
}
