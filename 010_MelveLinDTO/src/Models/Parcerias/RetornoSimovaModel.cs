/*
 * Two reply shapes. One is a Simova-style reply whose type starts as "success". The other is a
 * local reply with a success flag and an optional message.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class RetornoSimovaModel
    {
        public string type { get; set; }
        public string msg { get; set; }

        /// <summary>
        /// Sets "success" before any deserializer runs, so a payload lacking type still reads as
        /// success.
        /// </summary>
        public RetornoSimovaModel()
        {
            type = "success";
        }
    }

    public class RetornoSimovaBeltaroModel {
        /// <summary>
        /// Leaves Mensagem null.
        /// </summary>
        public RetornoSimovaBeltaroModel(bool sucesso) : this(sucesso, null) { }
        public RetornoSimovaBeltaroModel(bool sucesso, string mensagem)
        {
            this.Sucesso = sucesso;
            this.Mensagem = mensagem;
        }
        public bool Sucesso { get; set; }
        public string Mensagem { get; set; }
    }
}
