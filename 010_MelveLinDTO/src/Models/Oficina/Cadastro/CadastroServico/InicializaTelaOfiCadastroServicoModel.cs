/*
 * Groups thirteen boolean flags and two strings, NomeAdicional and NomeGrupo, into one object so
 * they move as a unit. Every flag is false and each string null until set.
 */
namespace MelveLin.DTO.Models.Oficina.Cadastro.CadastroServico
{
    public class InicializaTelaOfiCadastroServicoModel
    {
        public bool TipoRequisicao { get; set; }
        public bool ItemFabrica { get; set; }
        public bool ServicoGm { get; set; }
        public bool Permissao726 { get; set; }
        public bool Scania { get; set; }
        public bool PermiteAlterarPreco { get; set; }
        public bool Engenharia { get; set; }
        public bool Adicional { get; set; }
        public string NomeAdicional { get; set; }
        public bool MostraGrupo { get; set; }
        public string NomeGrupo { get; set; }
        public bool Drabetix { get; set; }
        public bool Simova { get; set; }
        public bool PendenteAprovacao { get; set; }
        public bool Permissao928 { get; set; }
    }
}
