/*
 * Detail row for one test-drive form: number, opening date, contact type, family, model, client,
 * seller, reason, current status and interest. DtaAbertura is the only non-nullable date, while
 * Dta1Passagem, DtaTestDrive and DtaFatura stay null when absent.
 */
using System;

namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class TestDriveDetalhesResult
    {
        public long Ficha { get; set; }
        public DateTime DtaAbertura { get; set; }
        public DateTime? Dta1Passagem { get; set; }
        public DateTime? DtaTestDrive { get; set; }
        public DateTime? DtaFatura { get; set; }
        public string TipoContato { get; set; }
        public string DesFamilia{ get; set; }
        public string DesModelo { get; set; }
        public string ClienteNome { get; set; }
        public string VendedorNome { get; set; }
        public string DesMotivo { get; set; }
        public string SituacaoAtual { get; set; }
        public string Interesse { get; set; } 
    }
}
