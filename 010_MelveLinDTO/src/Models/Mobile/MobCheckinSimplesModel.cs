/*
 * A flattened checkin view for listing, with client, model, vehicle, seller and phone data. A
 * container pairs a full MobCheckinModel with its solicitations.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Mobile
{
    public class MobCheckinSimplesModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int NroCheckin { get; set; }

        public int Cliente { get; set; }

        public string NomeCliente { get; set; }

        public string DescricaoModelo { get; set; }

        public int Ano { get; set; }

        /// <summary>
        /// Rebuilt on every read from two fields. For example, DescricaoModelo "X" with Ano 2020
        /// gives "X/2020". A null DescricaoModelo yields "/2020", and an unset Ano ends in "/0".
        /// </summary>
        public string ModeloAno => $"{DescricaoModelo}/{Convert.ToString(Ano)}";

        public string Placa { get; set; }

        public DateTime DataCheckin { get; set; }

        public int NivelCombustivel { get; set; }

        public string Observacao { get; set; }

        public int NroOs { get; set; }

        public int Vendedor { get; set; }

        public string NomeVendedor { get; set; }

        public int? NroPrisma { get; set; }

        public string CorPrisma { get; set; }

        public string Chassi { get; set; }

        /// <summary>
        /// Kilometragem is a long here, while NivelCombustivel is an int.
        /// </summary>
        public long Kilometragem { get; set; }

        public int? DddTelefone { get; set; }

        public int? Telefone { get; set; }

        public int? DddCelular { get; set; }

        public int? Celular { get; set; }
        
        public DateTime? DataPrevista { get; set; }
    }

    public class AlertaCheckinModel
    {
        public MobCheckinModel MobCheckin { get; set; }

        public List<MobCheckinSolicitacaoModel> ListMobCheckinSolicitacoes { get; set; }

        /// <summary>
        /// Both members are created in the constructor, so a new instance never holds null until
        /// someone reassigns them.
        /// </summary>
        public AlertaCheckinModel()
        {
            MobCheckin = new MobCheckinModel();

            ListMobCheckinSolicitacoes = new List<MobCheckinSolicitacaoModel>();
        }
    }
}
