/*
 * Parameter bag for a MEF run, keyed by company and location codes, a concession account and a
 * year and month; the transmission date and number are nullable, so either may be absent.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class ParametrosExecucaoMef
    {
        public string RazaoSocial { get; set; }
        public int CodigoEmpresa { get; set; }
        public int CodigoLocal { get; set; }
        public string ContaConcessao { get; set; }
        public DateTime? DtaTramissao { get; set; }
        public int? NumTransmissao { get; set; }
        public bool ConfirmaTrasmissaoMef { get; set; }
        public int TipoModelo { get; set; }
        public int TipoMef { get; set; }
        public int Ano { get; set; }
        public int Mes { get; set; }

    }
}
