/*
 * Eight nullable single-character flags for interest-tab validation results; a flag left unset
 * stays null rather than holding a default character.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// PROC COMPLEMENTO_APRESENTACAO.SP_VALIDA_ABAS_INTERESSE 
    /// </summary>
    public class ValidaAbasInteresse
    {
        public char? InfoInteresse { get; set; }
        public char? InfoVeiculo { get; set; }
        public char? VeiApresentado { get; set; }
        public char? Departamento { get; set; }
        public char? VeiInteresse { get; set; }
        public char? InfoAdicional { get; set; }
        public char? AgendaTipoFrota { get; set; }
        public char? CampoObrigatorio { get; set; }
    }
}
