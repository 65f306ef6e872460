/*
 * One owner row. ProprietarioAtual is a string marker rather than a bool, and DataAquisicao may be
 * null.
 */
using System;
namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.Consulta
{
    public class ListarProprietariosResponse
    {
        public string ProprietarioAtual { get; set; }
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public string ConcessionariaVendedora { get; set; }
        public DateTime? DataAquisicao { get; set; }
    }
}
