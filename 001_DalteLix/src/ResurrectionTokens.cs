/*
 * Counts resurrection tokens from learned recipes: every four recipes give one token on top of a
 * starting amount, and any remainder is kept as a quarter progress.
 */
using System;
using System.Linq;
using DalteLix.Factory;
using UnityEngine;


public class ResurrectionTokens : TiniesAtom
{
    public Action<int> tokensUpdated;
    [SerializeField] [MinAttribute(0)] int tokensAtStart = 1;
    [SerializeField] [ReadOnly] public int maxTokens;
    [SerializeField] [ReadOnly] public int tokenQuarter;
    [SerializeField] [ReadOnly] int _tokens;
    public const int recipesPerToken = 4;
    public float NormalizedQuarter => (float)tokenQuarter / (float)recipesPerToken;
    public int tokens {
        get => _tokens;
        // Every write, including Refill and Calculate, fires tokensUpdated with the new value.
        private set {
            _tokens = value;
            tokensUpdated?.Invoke(_tokens);
        }
    }

    protected override void build()
    {
        base.build();
        Calculate();
    }

    public bool Consume() 
    {
        // Returns false and changes nothing when no tokens are left.
        if (tokens > 0) {
            tokens--;
            return true;
        }
        return false;
    }

    public void Calculate()
    {
        // With 10 recipes and tokensAtStart 1: 10/4 = 2 plus 1 gives maxTokens 3; 10%4 = 2 gives
        // tokenQuarter 2, so NormalizedQuarter is 0.5; tokens is reset to 3.
        maxTokens =  Encyclopedia.Instance.GetSignatures<SignatureRecipe>().Count() / recipesPerToken;
        tokenQuarter = Encyclopedia.Instance.GetSignatures<SignatureRecipe>().Count() % recipesPerToken;
        maxTokens += tokensAtStart;
        tokens = maxTokens;
    }

    public void Refill() 
    {
        tokens = maxTokens;
    }
}
