/*
 * Wraps a dlg_zsreward view that Init sets up hidden; Show toggles it, and InitData forwards the
 * score to it.
 */
namespace selnoLio
{
    class zsanswerreward
    {
        dlg_zsreward m_reward = new dlg_zsreward();

        public zsanswerreward()
        {
        }
        public void Init()
        {
            m_reward.Init();
            m_reward.Show(false);

        }
        public void Show(bool s)
        {
            m_reward.Show(s);
        }
        public void InitData(int score, int money)
        {
            m_reward.SetScore(score);
        }
    }
}
