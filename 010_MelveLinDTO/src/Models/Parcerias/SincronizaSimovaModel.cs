/*
 * Base for sync payloads carrying the branch; Local is a read-only copy of Filial, so both appear
 * in JSON.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class SincronizaSimovaModel
    {
        public string Filial { get; set; }

        public string Local
        {
            get
            {
                return this.Filial;
            }
        }
    }
}
