/*
 * Pending-repair row with a description, motive, diagnosis and nullable dates. Its Chave and
 * Contato fields also appear on ListarReparosPendentesDetalheResponse, where Contato is a long
 * rather than an int.
 */
using System;
namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.Consulta
{
    public class ListarReparosPendentesResponse
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public string DesSolicitacao { get; set; }
        public string TipoServicoOs { get; set; }
        public DateTime? DtaProvavel { get; set; }
        public string DesMotivo { get; set; }
        public string DesDiagnostico { get; set; }
        public DateTime? DtaRegistro { get; set; }
        public string Chave { get; set; }
    }
}
