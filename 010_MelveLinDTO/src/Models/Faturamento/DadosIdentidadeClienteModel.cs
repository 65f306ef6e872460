/*
 * Holds a client's CnpjCpf and Ierg document fields plus an optional birth date.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class DadosIdentidadeClienteModel
    {
        public string CnpjCpf { get; set; }
        public string Ierg { get; set; }
        public DateTime? DtaNascimento { get; set; }
    }
}
