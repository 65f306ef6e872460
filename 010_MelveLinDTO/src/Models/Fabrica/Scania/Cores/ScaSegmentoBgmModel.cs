using MelveLin.ExceptionManager;
using System;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoBgmModel
    {
        //BGM 0
        public string Fixo { get; set; } = "BGM";

        public string Fixo2 { get; set; } = "0";

        //Retorna a data e hora da emissão do arquivo
        //Formato: YYMMDDhhmmsscc
        //Y1-2 – Ano
        //M1-2 – Mês
        //D1-2 – Dia
        //h1-2 – Hora
        //m1-2 – Minuto
        //s1-2 – Segundo
        //c1-2 – Centésimo da segundo
        public string DataHora { get; set; } = DateTime.Now.ToString("yyMMddHHmmssff");

        //Formato: YYMMDD
        //YY – Ano
        //MM – Mês
        //DD – Dia
        public string Data { get; set; } = DateTime.Now.ToString("yyMMdd");

        public ScaSegmentoBgmModel() { }

        /// <summary>
        /// Expected layout: a 4-character prefix, then DataHora at 4 (14 characters), then Data at
        /// 18 (6 characters), so 4 + 14 + 6 = 24.
        /// </summary>
        public ScaSegmentoBgmModel(string linha)
        {
            if (linha.Length != 24)
                throw new BeltaroException("Formato da seção BGM inválido, verificar arquivo");

            // The prefix is skipped, not checked, so Fixo and Fixo2 keep their defaults.
            DataHora = linha.Substring(4, 14);
            Data = linha.Substring(18, 6);
        }

    }
}
