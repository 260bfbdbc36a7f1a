/*
 * Copies the score held by the life and score manager into a text field every frame.
 */
using TMPro;
using UnityEngine;

public class LifeNScore : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _scoreText;
    void Start()
    {
        
    }

    private void Update()
    {
        _scoreText.text = LifeNScoreManager.Instance.Score.ToString();
    }
}
