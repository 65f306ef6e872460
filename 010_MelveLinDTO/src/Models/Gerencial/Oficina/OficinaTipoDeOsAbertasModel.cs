/*
 * A result row per tipoOs for OS abertas. It has vlr and qtd fields for Acumulado, Dia and Total,
 * franquia values for Acumulado and Dia, qtdMaior1, 7, 15 and 30 counts, Ant figures, and vlrMo
 * and vlrPeca values for Dia and Mes.
 */
namespace MelveLin.DTO.Models.Gerencial.Oficina
{
    public class OficinaTipoDeOsAbertasModel 
    {
        public string tipoOs { get; set; }
        public double vlrAcumulado { get; set; }
        public double vlrFranquiaAcu { get; set; }
        public double vlrDia { get; set; }
        public double vlrFranquiaDia { get; set; }
        public double vlrTotal { get; set; }
        public int qtdAcumulado { get; set; }
        public int qtdDia { get; set; }
        public int qtdMaior1 { get; set; }
        public int qtdMaior7 { get; set; }
        public int qtdMaior15 { get; set; }
        public int qtdMaior30 { get; set; }
        public int qtdTotal { get; set; }
        public double vlrAcumuladoAnt { get; set; }
        public int qtdAcumuladoAnt { get; set; }
        public string _Ordemlinha { get; set; }
        /// <summary>
        /// categoria is an int here, while OficinaMecanicoHorasVendidasPendentesModel keeps
        /// categoria as a string.
        /// </summary>
        public int categoria { get; set; }
        public double vlrMoDia { get; set; }
        public double vlrPecaDia { get; set; }
        public double vlrMoMes { get; set; }
        public double vlrPecaMes { get; set; }
    }

}
