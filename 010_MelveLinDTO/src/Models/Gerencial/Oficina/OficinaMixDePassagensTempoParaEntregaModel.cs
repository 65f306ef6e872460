/*
 * A row per revenda that counts encerradas OS. It has a QtdTotalEncerradas field and the count
 * fields QtdDiaMesmo, QtdDia1 through QtdDia8, QtdDia915, QtdDia1630 and QtdDiaMais31, along with
 * Empresa, Revenda and NomeRevenda.
 */
namespace MelveLin.DTO.Models.Gerencial.Oficina
{
    public class OficinaMixDePassagensTempoParaEntregaModel
    {
        /// <summary>
        /// Nothing in this type links QtdTotalEncerradas to the count fields below it.
        /// </summary>
        public int QtdTotalEncerradas { get; set; }
        public int QtdDiaMesmo { get; set; }
        public int QtdDia1 { get; set; }
        public int QtdDia2 { get; set; }
        public int QtdDia3 { get; set; }
        public int QtdDia4 { get; set; }
        public int QtdDia5 { get; set; }
        public int QtdDia6 { get; set; }
        public int QtdDia7 { get; set; }
        public int QtdDia8 { get; set; }
        public int QtdDia915 { get; set; }
        public int QtdDia1630 { get; set; }
        public int QtdDiaMais31 { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NomeRevenda { get; set; }

    }
}
