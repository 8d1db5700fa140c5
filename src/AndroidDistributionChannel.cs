/*
 * Serializable enum of two channels; GooglePlay is value zero, so also the default.
 */
using System;

[Serializable]
public enum AndroidDistributionChannel
{
	GooglePlay,
	AmazonAppStore,
}
