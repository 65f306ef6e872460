using System;

namespace Beltaro.Automotivo.Relatorios.DTO.Model
{
    /// <summary>
    /// Application status snapshot; Release and TempoAtivo are computed on every read and never
    /// stored.
    /// </summary>
    public class InfoAppModel
    {
        /// <summary>
        /// Versão do build! Verificar na classe de desenvolvimento a alteração, segue o modelo (SemanaDoAno/Ano), basta trocar a versão no campo a seguir!
        /// </summary>
        public string VersaoBuild { get; set; }

        /// <summary>
        /// Se a versão é release ou não!
        /// </summary>
        public bool Release
        {
            get
            {
                return GetRelease();
            }
        }

        /// <summary>
        /// Data que a aplicação foi inicializada!
        /// </summary>
        public DateTime DataInicializacao { get; set; }

        /// <summary>
        /// Número de total de requisições recebidas
        /// </summary>
        public int RequisicoesRecebidas { get; set; }

        /// <summary>
        /// Tempo de aplicação em execução
        /// </summary>
        public string TempoAtivo
        {
            get
            {
                // DateTime.Now is read once per part, so a read that crosses a second or minute
                // boundary can mix two moments. Days is the whole-day count, so 1 day 2 h 3 min 4
                // s reads "1 dias, 2 horas, 3 minutos e 4 segundos".
                return $"{(DateTime.Now - DataInicializacao).Days} dias, \n                                             " +
                                        $"{(DateTime.Now - DataInicializacao).Hours} horas, \n                                             " +
                                        $"{(DateTime.Now - DataInicializacao).Minutes} minutos e \n                                             " +
                                        $"{(DateTime.Now - DataInicializacao).Seconds} segundos";
            }
        }

        /// <summary>
        /// Retorna se é release ou não!
        /// </summary>
        private bool GetRelease()
        {
            // Always returns true, so Release is true in every build.
            return true;
        }
    }
}
