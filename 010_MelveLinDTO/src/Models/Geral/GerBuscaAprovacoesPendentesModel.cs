/*
 * Flat row of a pending-approval search. Keys, OS number and emission date are strings, amounts
 * are double, and Funcao comes as both a code and a description.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerBuscaAprovacoesPendentesModel
    {
        public string Empresa { get; set; }
        public string Revenda { get; set; }
        public string Aprovacao { get; set; }
        public string Nro_os { get; set; }
        public string Des_modelo { get; set; }
        public string Placa { get; set; }
        public string Nome_Solicitante { get; set; }
        /// <summary>
        /// These amounts are non-nullable doubles and cannot hold null, unlike the nullable
        /// percentage and value fields of GerAprovacaoCompletaModel.
        /// </summary>
        public double Per_Solicitado { get; set; }
        public double Val_Solicitado { get; set; }
        public double Per_Solicitado_Mo { get; set; }
        public double Val_Solicitado_Mo { get; set; }
        public string Dta_Emissao { get; set; }
        public int Funcao { get; set; }
        public string Des_Funcao { get; set; }
    }
}
