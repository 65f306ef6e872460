/*
 * Filter for the vehicle query: scalar criteria plus values derived for company lists and
 * optional-item lists. EmpresaRevenda holds comma-separated "empresa.revenda" pairs. FiltroEmpresa
 * reduces it to company numbers, FiltroRevenda returns it or fills it from Empresa and Revenda,
 * and ListaOpcionais collects the optional-item criteria.
 */
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiFiltroConsultaVeiculoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string? EmpresaRevenda { get; set; }
        public int Usuario { get; set; }
        public string? CodigoPlaca { get; set; }
        public string? Modelo { get; set; }
        public string? Chassi { get; set; }
        public string? Cor { get; set; }
        public string? Pacote { get; set; }
        public string? NovoUsado { get; set; }
        public int AnoInicial { get; set; }
        public int AnoFinal { get; set; }
        public decimal ValorMinimo { get; set; }
        public decimal ValorMaximo { get; set; }
        public string? Opcional1 { get; set; }
        public string? Opcional2 { get; set; }
        public string? Opcional3 { get; set; }
        public string? Opcional4 { get; set; }
        public string? Opcional5 { get; set; }
        public bool Pedidos { get; set; }
        public bool Avaliacoes { get; set; }
        public bool Bolsa { get; set; }

        public string FiltroEmpresa
        {
            get
            {
              // With no EmpresaRevenda, the single Empresa is used. Otherwise each pair keeps its
              // text before the first dot, e.g. "1.2,3.4" gives "1,3". An entry without a dot is
              // kept whole.
              string retorno = "";
              if (string.IsNullOrEmpty(this.EmpresaRevenda))
              {
                retorno = this.Empresa.ToString();
              }
                else
              {
                var listaEmpRev = this.EmpresaRevenda.Split(",").ToList();
                listaEmpRev.ForEach(e => {
                      // The entry found at the last element's position gets no trailing comma, so
                      // the result ends without a separator.
                      if (listaEmpRev.IndexOf(listaEmpRev.Last()) == listaEmpRev.IndexOf(e))
                      {
                          retorno += e.Split(".")[0];
                      }
                      else
                      {
                          retorno = retorno + e.Split(".")[0] + ",";
                        }
                    });
                }
                return retorno;
            }
        }

        /// <summary>
        /// Reading this property writes EmpresaRevenda when it is empty, e.g. Empresa 1 and Revenda
        /// 2 store "1.2". FiltroEmpresa then splits that stored value and still yields "1".
        /// </summary>
        public string FiltroRevenda { get => (string.IsNullOrEmpty(this.EmpresaRevenda) ? this.EmpresaRevenda = $"{this.Empresa}.{this.Revenda}": this.EmpresaRevenda); }



        /// <summary>
        /// Adds Opcional1 through Opcional4 in order, skipping null or empty ones. If all of them
        /// are empty, the list is empty.
        /// </summary>
        public List<string> ListaOpcionais() 
        {
          List<string> retorno = new List<string>();
          if (!string.IsNullOrEmpty(this.Opcional1)) retorno.Add(this.Opcional1);
          if (!string.IsNullOrEmpty(this.Opcional2)) retorno.Add(this.Opcional2);
          if (!string.IsNullOrEmpty(this.Opcional3)) retorno.Add(this.Opcional3);
          if (!string.IsNullOrEmpty(this.Opcional4)) retorno.Add(this.Opcional4);
          return retorno;
        }
    }
}
