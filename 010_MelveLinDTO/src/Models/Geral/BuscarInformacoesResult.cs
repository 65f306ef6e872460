/*
 * Data holder for a period and its scope: integer keys, an optional IdGerente, start and end dates
 * and a NovoUsado string.
 */
using System;

namespace MelveLin.DTO.Models.Geral
{
    public class BuscarInformacoesResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int UsuarioTemp { get; set; }
        public int? IdGerente { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        public string NovoUsado { get; set; }
    }
}
