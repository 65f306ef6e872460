using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias
{
    /// <summary>
    /// Staff record sent to the field-service partner; SeqTipoFuncionario and SeqEquipe are
    /// read-only, so every employee goes out with the same fixed values.
    /// </summary>
    public class SincronizaFuncionarioSimovaModel : SincronizaSimovaModel
    {
        public string CrachaFuncionario { get; set; }
        public string Nome { get; set; }
        public string Celular { get; set; }
        public string Ativo { get; set; }

        /* Para este caso (uso do sistema), sempre enviar este valor */
        public string SeqTipoFuncionario { get => "2"; }

        /* Para este caso (uso do sistema), sempre enviar este valor */
        public string SeqEquipe { get => "1"; }

    }

}
